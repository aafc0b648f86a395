/*
 * Carries a command's outcome: state, message, output parameters and result bytes, where
 * ResultTotalLength is the full byte count that ActionBase.SetResponse checks accumulated chunks
 * against.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Tiger.MobileReport.ClientModels
{
    [Serializable]
    public class ActionResultBase
    {
        public bool ResultState { get; set; }

        public string Message { get; set; }

        public List<byte> Result { get; set; }

        public int ResultTotalLength { get; set; }

        //返回参数
        public SqlParameterBase[] ResultSqlParameters { get; set; }

        public int DataRows { get; set; }


    }
}
