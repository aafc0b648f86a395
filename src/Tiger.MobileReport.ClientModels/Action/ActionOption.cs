/*
 * Lists the execution modes a request may name through ActionRequestBase.ExecutionType; their
 * numbers are fixed at 0 through 7.
 */
namespace Tiger.MobileReport.ClientModels
{
    public enum ExecutionType
    {
        ExecuteDataTable = 0,

        ExecuteDataSet = 1,

        ExecuteNonQuery = 2,

        ExecuteProcedureNonQuery = 3,

        ExecuteScalar = 4,

        ExecuteProcedureDataSet = 5,

        ExecuteReader = 6,

        ExecuteProcedureReader = 7
    }
}
