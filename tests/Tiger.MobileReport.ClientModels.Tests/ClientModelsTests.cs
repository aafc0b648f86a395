/*
 * Checks the client models against sample data. SqlParameterBase must turn values into bytes and
 * back for each supported SqlDbType, refuse other types, and carry a whole SqlParameter.
 * DbUpdateInstance must keep only upgrade items newer than the installed version, and ActionBase
 * must join response chunks until the announced length is reached. Each test builds its own
 * objects, so no state is shared between tests.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Xunit;

namespace Tiger.MobileReport.ClientModels.Tests
{
    public class SqlParameterBaseTests
    {
        /// <summary>
        /// There is one sample per supported type, several chosen near edges: a long beyond the int
        /// range, a negative short, a byte above 127 and non-ASCII text.
        /// </summary>
        public static IEnumerable<object[]> Values => new[]
        {
            new object[] { SqlDbType.BigInt, 1L << 40 },
            new object[] { SqlDbType.Int, -7 },
            new object[] { SqlDbType.SmallInt, (short)-300 },
            new object[] { SqlDbType.TinyInt, (byte)200 },
            new object[] { SqlDbType.Bit, true },
            new object[] { SqlDbType.DateTime, new DateTime(2026, 12, 10, 8, 30, 15) },
            new object[] { SqlDbType.Float, 1.5d },
            new object[] { SqlDbType.Real, 2.25f },
            new object[] { SqlDbType.NVarChar, "报表" },
            new object[] { SqlDbType.VarChar, "report" },
            new object[] { SqlDbType.UniqueIdentifier, Guid.NewGuid() },
            new object[] { SqlDbType.VarBinary, new byte[] { 1, 2, 3 } },
        };

        [Theory, MemberData(nameof(Values))]
        public void Value_goes_to_bytes_and_back(SqlDbType type, object value)
        {
            // Assert.Equal compares arrays element by element, so the VarBinary case checks
            // content, not reference.
            Assert.Equal(value, SqlParameterBase.ToObject(type, SqlParameterBase.SerializeObject(type, value)));
        }

        [Fact]
        public void Decimal_keeps_sign_and_scale()
        {
            var back = (decimal)SqlParameterBase.ToObject(SqlDbType.Money, SqlParameterBase.SerializeObject(SqlDbType.Money, -123.4500m));
            // Decimal text keeps trailing zeros, so a lost scale would print -123.45 and a lost
            // sign would print 123.4500.
            Assert.Equal("-123.4500", back.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        [Fact]
        public void Null_is_carried_as_no_bytes_and_comes_back_as_DBNull()
        {
            Assert.Null(SqlParameterBase.SerializeObject(SqlDbType.Int, null));
            Assert.Null(SqlParameterBase.SerializeObject(SqlDbType.Int, DBNull.Value));
            // Null and DBNull both travel as a null byte array, which reads back as DBNull, so a
            // C# null does not come back as null.
            Assert.Equal(DBNull.Value, SqlParameterBase.ToObject(SqlDbType.Int, null));
        }

        [Theory]
        [InlineData(SqlDbType.Time)]
        [InlineData(SqlDbType.Structured)]
        public void Unsupported_types_are_refused(SqlDbType type)
        {
            Assert.Throws<NotSupportedException>(() => SqlParameterBase.SerializeObject(type, new object()));
            Assert.Throws<NotSupportedException>(() => SqlParameterBase.ToObject(type, new byte[8]));
            // ToSqlParameter refuses the type itself, even with no value set.
            Assert.Throws<NotSupportedException>(() => new SqlParameterBase { DbType = type }.ToSqlParameter());
        }

        [Fact]
        public void Parameter_goes_to_transport_and_back()
        {
            var sent = new SqlParameter("@amount", SqlDbType.Decimal, 18) { Scale = 2, Direction = ParameterDirection.InputOutput, Value = 9.99m };

            var back = SqlParameterBase.FromSqlParameter(sent).ToSqlParameter();

            // Value is cast to object and Scale to byte so the expected tuple has the same element
            // types as the actual one.
            Assert.Equal(("@amount", SqlDbType.Decimal, 18, (byte)2, ParameterDirection.InputOutput, (object)9.99m),
                (back.ParameterName, back.SqlDbType, back.Size, back.Scale, back.Direction, back.Value));
        }
    }

    public class DbUpdateInstanceTests
    {
        [Fact]
        public void Only_items_newer_than_the_installed_version_are_sent()
        {
            var set = new DbUpdateInstance();
            set.SetUpgradeVersion(3);
            set.SetProc(4, new SqlProc { Name = "p" });
            set.SetFunc(5, new SqlFunction { Name = "f" });
            set.SetView(6, new SqlView { Name = "v" });
            set.SetUpdateCollection(7, new SqlUpdateCollection { Name = "u" });

            // The installed version is 3 and every item is newer, so each list holds exactly one
            // entry, and Assert.Single also fails on extras.
            var sent = set.ToDbUpdateInstance();

            Assert.Equal(4, Assert.Single(sent.GetProcs()).version);
            Assert.Equal(5, Assert.Single(sent.GetFunctions()).version);
            Assert.Equal(6, Assert.Single(sent.GetViews()).version);
            Assert.Equal(7, Assert.Single(sent.GetSqlUpdateCollections()).version);
        }

        [Fact]
        public void Items_at_or_below_the_version_are_dropped_when_set_and_after_it_is_raised()
        {
            var set = new DbUpdateInstance();
            set.SetUpgradeVersion(3);
            // Version 3 equals the installed version, so this item is dropped as soon as it is
            // set.
            set.SetProc(3, new SqlProc { Name = "installed" });
            set.SetProc(4, new SqlProc { Name = "older" });
            set.SetProc(5, new SqlProc { Name = "newer" });
            // Raising the version to 4 drops the version 4 item, leaving only version 5.
            set.SetUpgradeVersion(4);

            Assert.Equal("newer", Assert.Single(set.GetProcs()).Name);
        }
    }

    public class ActionBaseTests
    {
        /// <summary>
        /// Each chunk repeats the total length and carries its own byte count as footer, so a test
        /// can tell whose footer is kept.
        /// </summary>
        private static ActionBase Chunk(int total, params byte[] bytes) => new ActionBase
        {
            Response = new ActionResultBase { Result = new List<byte>(bytes), ResultTotalLength = total },
            TotalFooterSum = new List<object> { bytes.Length },
        };

        [Fact]
        public void Chunks_are_put_together_until_all_bytes_are_in()
        {
            var action = new ActionBase();

            action.SetResponse(Chunk(5, 1, 2));
            // Two of five bytes are in, so the action is not yet complete.
            Assert.False(action.IsUpLoad);
            action.SetResponse(Chunk(5, 3, 4, 5));

            Assert.True(action.IsUpLoad);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, action.Response.Result);
            // The footer is the last chunk's count, 3, not a sum of 5 or the first chunk's 2.
            Assert.Equal(new List<object> { 3 }, action.TotalFooterSum);
        }

        [Fact]
        public void A_response_without_result_is_complete_at_once()
        {
            var action = new ActionBase();

            // With no Result bytes and no total, the response counts as complete even though
            // ResultState is false.
            action.SetResponse(new ActionBase { Response = new ActionResultBase { ResultState = false, Message = "error" } });

            Assert.True(action.IsUpLoad);
        }
    }
}
