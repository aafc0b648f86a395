/*
 * Converts SQL Server parameters to and from a serializable form whose value is a byte array, so
 * they can travel between client and server. FromSqlParameter copies a SqlParameter's metadata and
 * encodes its value with SerializeObject; ToSqlParameter rebuilds a SqlParameter and decodes the
 * bytes with ToObject. The three switches accept the same 25 SqlDbType values and must stay in
 * step: each byte layout SerializeObject writes is the one ToObject reads back. Numbers go through
 * BitConverter, so both ends need the same byte order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace Tiger.MobileReport.ClientModels
{

    [Serializable]
    public class SqlParameterBase
    {
        /// <summary>
        /// 参数名
        /// </summary>
        public string ParameterName { get; set; }

        /// <summary>
        /// 参数值
        /// </summary>
        public byte[] Value { get; set; }

        /// <summary>
        /// 是否输出
        /// </summary>
        public bool isOutPut { get; set; }

        /// <summary>
        /// 参数类型
        /// </summary>
        public SqlDbType DbType { get; set; }

        /// <summary>
        /// Copied straight to and from SqlParameter.Direction; this, not isOutPut, is what the
        /// conversions use.
        /// </summary>
        public ParameterDirection Direction { get; set; }

        /// <summary>
        /// length
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// scale
        /// </summary>
        public byte Scale { get; set; }

        /// <summary>
        /// 序列为SQL参数
        /// </summary>
        /// <returns></returns>
        public SqlParameter ToSqlParameter() { return ToSqlParameter(this); }

        /// <summary>
        /// 序列为SQL参数(限制数据库类型)
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public static SqlParameter ToSqlParameter(SqlParameterBase p)
        {
            // Stays null only on paths that throw, so the assignments after the switch always have
            // an instance.
            SqlParameter param = null;
            switch (p.DbType)
            {
                case SqlDbType.BigInt:
                case SqlDbType.Bit:
                case SqlDbType.DateTime:
                case SqlDbType.Float:
                case SqlDbType.Image:
                case SqlDbType.Int:
                case SqlDbType.Money:
                case SqlDbType.NText:
                case SqlDbType.Real:
                case SqlDbType.UniqueIdentifier:
                case SqlDbType.SmallDateTime:
                case SqlDbType.SmallInt:
                case SqlDbType.SmallMoney:
                case SqlDbType.Text:
                case SqlDbType.TinyInt:
                case SqlDbType.Xml:
                case SqlDbType.Date:
                case SqlDbType.DateTime2:
                    // Fixed-size types take no size, so Length is ignored for them.
                    param = new SqlParameter(p.ParameterName, p.DbType);
                    break;
                case SqlDbType.Binary:
                case SqlDbType.Char:
                case SqlDbType.NChar:
                case SqlDbType.NVarChar:
                case SqlDbType.VarBinary:
                case SqlDbType.VarChar:
                    // Length-bearing types pass Length as the parameter Size.
                    param = new SqlParameter(p.ParameterName, p.DbType, p.Length);
                    break;
                case SqlDbType.Decimal:
                    param = new SqlParameter(p.ParameterName, p.DbType, p.Length);
                    // Decimal is the only type that also copies Scale.
                    param.Scale = p.Scale;
                    break;
                case SqlDbType.Timestamp:
                case SqlDbType.Variant:
                case SqlDbType.Udt:
                case SqlDbType.Time:
                case SqlDbType.DateTimeOffset:
                    // Types with no byte encoding in SerializeObject or ToObject are rejected up
                    // front, as is any value outside the enum.
                    throw new NotSupportedException();
                default:
                    throw new NotSupportedException();
            }
            param.Direction = p.Direction;
            // Decodes with the same DbType that chose the constructor; a null Value becomes
            // DBNull.Value, which sends SQL NULL.
            param.Value = ToObject(p.DbType, p.Value);
            return param;
        }

        /// <summary>
        /// 序列化数据(SQL参数)
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public static SqlParameterBase FromSqlParameter(SqlParameter parameter)
        {
            // Size, Scale and Direction are copied as they stand; isOutPut is not set and stays
            // false.
            var param = new SqlParameterBase
            {
                DbType = parameter.SqlDbType,
                Direction = parameter.Direction,
                Length = parameter.Size,
                ParameterName = parameter.ParameterName,
                Scale = parameter.Scale,
            };
            // Throws NotSupportedException for the same types ToSqlParameter rejects, and
            // InvalidCastException when Value's runtime type differs from what the DbType case
            // unboxes, such as an Int parameter holding a long.
            param.Value = SerializeObject(parameter.SqlDbType, parameter.Value);
            return param;
        }

        /// <summary>
        /// 序列化对象
        /// </summary>
        /// <param name="dbType"></param>
        /// <param name="o"></param>
        /// <returns></returns>
        public static byte[] SerializeObject(SqlDbType dbType, object o)
        {
            try
            {
                // NULL and DBNull both encode as a null array, which ToObject turns back into
                // DBNull.Value, so a null round-trips as DBNull.
                if (o == null || o == DBNull.Value) return null;
                byte[] buffer = null;
                switch (dbType)
                {
                    // Each case unboxes to the exact CLR type first; a boxed value of another
                    // type, such as an int for BigInt, throws InvalidCastException rather than
                    // converting.
                    case SqlDbType.BigInt:
                        buffer = BitConverter.GetBytes((Int64)o);
                        break;
                    case SqlDbType.Bit:
                        buffer = BitConverter.GetBytes((bool)o);
                        break;
                    case SqlDbType.Date:
                        // Date and time types store DateTime.ToBinary as 8 bytes, which keeps the
                        // Kind alongside the ticks.
                        buffer = BitConverter.GetBytes(((DateTime)o).ToBinary());
                        break;
                    case SqlDbType.DateTime:
                        buffer = BitConverter.GetBytes(((DateTime)o).ToBinary());
                        break;
                    case SqlDbType.DateTime2:
                        buffer = BitConverter.GetBytes(((DateTime)o).ToBinary());
                        break;
                    case SqlDbType.Int:
                        buffer = BitConverter.GetBytes((Int32)o);
                        break;
                    case SqlDbType.SmallDateTime:
                        buffer = BitConverter.GetBytes(((DateTime)o).ToBinary());
                        break;
                    case SqlDbType.TinyInt:
                        // TinyInt is widened to a 2-byte Int16; ToObject reads only buffer[0],
                        // which holds the value's byte on a little-endian machine. Example: 200
                        // becomes C8 00 and reads back as 200.
                        buffer = BitConverter.GetBytes((Int16)(byte)o);
                        break;
                    case SqlDbType.UniqueIdentifier:
                        // Guid.ToByteArray gives 16 bytes, the length new Guid(byte[]) requires on
                        // the way back.
                        buffer = ((Guid)o).ToByteArray();
                        break;
                    case SqlDbType.Float:
                        buffer = BitConverter.GetBytes((double)o);
                        break;
                    case SqlDbType.SmallInt:
                        buffer = BitConverter.GetBytes((Int16)o);
                        break;
                    case SqlDbType.Xml:
                        // Xml, Char and VarChar use Encoding.Default, whose code page depends on
                        // the runtime and machine, while NText, Text, NChar and NVarChar use
                        // UTF-8; ToObject mirrors each choice.
                        buffer = Encoding.Default.GetBytes((string)o);
                        break;
                    case SqlDbType.Real:
                        buffer = BitConverter.GetBytes((float)o);
                        break;
                    case SqlDbType.Money:
                        // Money, SmallMoney and Decimal share the 16-byte layout of
                        // decimal.GetBits.
                        buffer = GetBytesFromDecimal((decimal)o);
                        break;
                    case SqlDbType.Image:
                        // Binary types pass the array through without copying, so the caller's own
                        // array becomes the Value.
                        buffer = (byte[])o;
                        break;
                    case SqlDbType.NText:
                        buffer = Encoding.UTF8.GetBytes((string)o);
                        break;
                    case SqlDbType.Text:
                        buffer = Encoding.UTF8.GetBytes((string)o);
                        break;
                    case SqlDbType.SmallMoney:
                        buffer = GetBytesFromDecimal((decimal)o);
                        break;
                    case SqlDbType.Char:
                        buffer = Encoding.Default.GetBytes((string)o);
                        break;
                    case SqlDbType.VarChar:
                        buffer = Encoding.Default.GetBytes((string)o);
                        break;
                    case SqlDbType.NChar:
                        buffer = Encoding.UTF8.GetBytes((string)o);
                        break;
                    case SqlDbType.NVarChar:
                        buffer = Encoding.UTF8.GetBytes((string)o);
                        break;
                    case SqlDbType.Binary:
                        buffer = (byte[])o;
                        break;
                    case SqlDbType.VarBinary:
                        buffer = (byte[])o;
                        break;
                    case SqlDbType.Decimal:
                        buffer = GetBytesFromDecimal((decimal)o);
                        break;
                    case SqlDbType.Timestamp:
                    case SqlDbType.Variant:
                    case SqlDbType.Udt:
                    case SqlDbType.Time:
                    case SqlDbType.DateTimeOffset:
                        throw new NotSupportedException();
                    default:
                        throw new NotSupportedException();
                }
                return buffer;
            }
            catch (Exception e)
            {
                // Rethrows whatever the casts or encoders raised; no exception is swallowed or
                // wrapped.
                throw e;
            }
        }

        /// <summary>
        /// 反序列化对象
        /// </summary>
        /// <param name="dbType"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static object ToObject(SqlDbType dbType, byte[] buffer)
        {
            try
            {
                // A null buffer means SQL NULL and yields DBNull.Value for every type, before the
                // type is even checked.
                if (buffer == null) return DBNull.Value;
                switch (dbType)
                {
                    case SqlDbType.BigInt:
                        // Readers start at offset 0 and ignore trailing bytes; a buffer shorter
                        // than the type needs makes BitConverter throw.
                        return BitConverter.ToInt64(buffer, 0);
                    case SqlDbType.Bit:
                        return BitConverter.ToBoolean(buffer, 0);
                    case SqlDbType.Date:
                        return DateTime.FromBinary(BitConverter.ToInt64(buffer, 0));
                    case SqlDbType.DateTime:
                        return DateTime.FromBinary(BitConverter.ToInt64(buffer, 0));
                    case SqlDbType.DateTime2:
                        return DateTime.FromBinary(BitConverter.ToInt64(buffer, 0));
                    case SqlDbType.Int:
                        return BitConverter.ToInt32(buffer, 0);
                    case SqlDbType.SmallDateTime:
                        return DateTime.FromBinary(BitConverter.ToInt64(buffer, 0));
                    case SqlDbType.TinyInt:
                        // Returns a byte, matching SqlDbType.TinyInt, from the first of the two
                        // bytes SerializeObject wrote.
                        return buffer[0];
                    case SqlDbType.UniqueIdentifier:
                        return new Guid(buffer);
                    case SqlDbType.Float:
                        return BitConverter.ToDouble(buffer, 0);
                    case SqlDbType.SmallInt:
                        return BitConverter.ToInt16(buffer, 0);
                    case SqlDbType.Xml:
                        return Encoding.Default.GetString(buffer);
                    case SqlDbType.Real:
                        return BitConverter.ToSingle(buffer, 0);
                    case SqlDbType.Money:
                        return GetDecimal(buffer);
                    case SqlDbType.Image:
                        return buffer;
                    case SqlDbType.NText:
                        return Encoding.UTF8.GetString(buffer);
                    case SqlDbType.Text:
                        return Encoding.UTF8.GetString(buffer);
                    case SqlDbType.SmallMoney:
                        return GetDecimal(buffer);
                    case SqlDbType.Char:
                        return Encoding.Default.GetString(buffer);
                    case SqlDbType.VarChar:
                        return Encoding.Default.GetString(buffer);
                    case SqlDbType.NChar:
                        return Encoding.UTF8.GetString(buffer);
                    case SqlDbType.NVarChar:
                        return Encoding.UTF8.GetString(buffer);
                    case SqlDbType.Binary:
                        return buffer;
                    case SqlDbType.VarBinary:
                        return buffer;
                    case SqlDbType.Decimal:
                        return GetDecimal(buffer);
                    case SqlDbType.Timestamp:
                    case SqlDbType.Variant:
                    case SqlDbType.Udt:
                    case SqlDbType.Time:
                    case SqlDbType.DateTimeOffset:
                        throw new NotSupportedException();
                    default:
                        throw new NotSupportedException();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Writes the four ints from decimal.GetBits, lo, mid, hi and flags in that order, 16 bytes
        /// in all. Example: 1.5m is 15 with scale 1, giving bits {15, 0, 0, 65536} since the scale
        /// sits in bits 16 to 23 of flags.
        /// </summary>
        private static byte[] GetBytesFromDecimal(decimal d)
        {
            int[] bits = decimal.GetBits(d);

            List<byte> ret = new List<byte>();
            foreach (int i in bits)
            {
                ret.AddRange(BitConverter.GetBytes(i));
            }
            return ret.ToArray();
        }

        /// <summary>
        /// Reads the four ints back from offsets 0, 4, 8 and 12 and splits flags into sign and
        /// scale for the decimal constructor; the buffer needs at least 16 bytes.
        /// </summary>
        private static decimal GetDecimal(byte[] buffer)
        {
            int lo = BitConverter.ToInt32(buffer, 0);
            int mid = BitConverter.ToInt32(buffer, 4);
            int hi = BitConverter.ToInt32(buffer, 8);
            int flags = BitConverter.ToInt32(buffer, 12);
            bool isNegative;
            // int.MinValue is the lone high bit, so this tests the sign bit of flags.
            if ((flags & int.MinValue) == 0)
            {
                isNegative = false;
            }
            else
            {
                isNegative = true;
                // Clears the sign bit, leaving only the scale bits for the shift below. Example:
                // -1.5m has flags 0x80010000; cleared it is 0x00010000, and >> 16 gives scale 1,
                // so lo 15 rebuilds -1.5.
                flags ^= int.MinValue;
            }
            // The byte cast keeps bits 16 to 23, where decimal stores its scale of 0 to 28.
            byte scale = (byte)(flags >> 16);
            return new decimal(lo, mid, hi, isNegative, scale);
        }
    }
}
