/*
 * Builds a report request whose SQL parameters are converted to a transport form and back. It then
 * feeds the request a response in two chunks, builds an upgrade set for a database already at
 * version 2, and wraps the assembled bytes in a client result, printing each stage.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Tiger.MobileReport.ClientModels;

// A client's request: parameters travel as SqlParameterBase and turn back into SqlParameter.
var action = new ActionBase
{
    Guid = Guid.NewGuid().ToString(),
    Request = new ActionRequestBase
    {
        Command = "sp_SalesReport",
        ExecutionType = ExecutionType.ExecuteProcedureDataSet,
        SqlParameters = new[]
        {
            SqlParameterBase.FromSqlParameter(new SqlParameter("@from", SqlDbType.DateTime) { Value = new DateTime(2026, 12, 1) }),
            SqlParameterBase.FromSqlParameter(new SqlParameter("@minAmount", SqlDbType.Decimal, 18) { Scale = 2, Value = -12.50m }),
            SqlParameterBase.FromSqlParameter(new SqlParameter("@region", SqlDbType.NVarChar, 20) { Value = "华东" }),
        },
    },
};
Console.WriteLine($"Request {action.Request.Command} ({action.Request.ExecutionType})");
// Each transport parameter is turned back into a SqlParameter, so the printout shows which name,
// type, size, scale and value survive the round trip.
foreach (var p in action.Request.SqlParameters.Select(p => p.ToSqlParameter()))
    Console.WriteLine($"  {p.ParameterName} {p.SqlDbType}({p.Size},{p.Scale}) = {p.Value}");

// The server's answer comes in two chunks.
action.SetResponse(new ActionBase { Response = new ActionResultBase { ResultState = true, Result = new List<byte> { 1, 2, 3 }, ResultTotalLength = 5 } });
// Three of the five announced bytes have arrived, so the response is not yet complete here.
Console.WriteLine($"After chunk 1: {action.Response.Result.Count} of {action.Response.ResultTotalLength} bytes, complete: {action.IsUpLoad}");
// The second chunk carries only the remaining two bytes and a footer total, and SetResponse adds
// its bytes to the three already held.
action.SetResponse(new ActionBase { Response = new ActionResultBase { Result = new List<byte> { 4, 5 } }, TotalFooterSum = new List<object> { 42m } });
Console.WriteLine($"After chunk 2: {action.Response.Result.Count} of {action.Response.ResultTotalLength} bytes, complete: {action.IsUpLoad}, total footer: {action.TotalFooterSum[0]}");

// The upgrade set for a database at version 2.
var upgrade = new DbUpdateInstance();
upgrade.SetUpgradeVersion(2);
// Version 1 is at or below the installed version 2, so this procedure is dropped, while versions 3
// and 4 below are sent and printed.
upgrade.SetProc(1, new SqlProc { Name = "sp_Old" });
upgrade.SetProc(3, new SqlProc { Name = "sp_SalesReport" });
upgrade.SetView(4, new SqlView { Name = "v_Sales" });
var sent = upgrade.ToDbUpdateInstance();
Console.WriteLine("Upgrade: " + string.Join(", ", sent.GetProcs().Select(p => $"proc {p.Name} v{p.version}").Concat(sent.GetViews().Select(v => $"view {v.Name} v{v.version}"))));

// The completeness flag from the action becomes the result's State.
var result = new ClientMobileReportResult<byte[]>(action.Response.Result.ToArray(), action.IsUpLoad, "ok");
Console.WriteLine($"Result: state {result.State}, message {result.Message}, {result.Result.Length} bytes");
