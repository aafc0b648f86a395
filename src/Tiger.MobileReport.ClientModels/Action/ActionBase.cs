/*
 * Describes one client report request and its paged response: a Request to run, a Response whose
 * result bytes may arrive over several calls, grid paging, sorting and search settings, and footer
 * sums. SetResponse merges each arriving piece into Response and raises IsUpLoad once the bytes
 * held match the announced total.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tiger.MobileReport.ClientModels
{
    [Serializable]
    public class ActionBase
    {
        public string Guid { get; set; }

        public string SerialNo { get; set; }

        public ActionResultBase Response { get; set; }

        public ActionRequestBase Request { get; set; }

        public DateTime CreateTime { get; set; }

        public bool IsDownload { get; set; }

        public bool IsUpLoad { get; set; }

        /// <summary>
        /// Appends the incoming chunk's bytes, takes its footer sums and sets IsUpLoad when
        /// complete; IsUpLoad is never cleared here. Example: ResultTotalLength 3000 sent in
        /// 1000-byte chunks reaches 3000 bytes on the third call.
        /// </summary>
        public void SetResponse(ActionBase action)
        {
            if (Response != null)
            {
                Response.Result.AddRange(action.Response.Result);
            }
            else
                Response = action.Response;
            TotalFooterSum = action.TotalFooterSum;
            PageFooterSum = action.PageFooterSum;
            if (Response.Result == null)
                IsUpLoad = true;
            else
            {
                if (Response.Result.Count() == Response.ResultTotalLength)
                    IsUpLoad = true;
            }
        }

        public string[] ShowColumnNames { get; set; }

        public string[] SumColumnNames { get; set; }

        public List<object> TotalFooterSum { get; set; }

        public List<object> PageFooterSum { get; set; }

        public string sidePagination { get; set; }

        public int limit { get; set; }

        public int offset { get; set; }

        public string order { get; set; }

        public string searchText { get; set; }

        public string ordername { get; set; }

        public string PrimaryKey { get; set; }

    }

}
