/*
 * Holds one SQL function's content, name and remark; DbUpdateInstance.SetFunc sets its version.
 */
using System;

namespace Tiger.MobileReport.ClientModels
{
    [Serializable]
    public class SqlFunction
    {
        public int version { get; set; }

        public string Content { get; set; }

        public string Name { get; set; }

        public string Remark { get; set; }
    }
}
