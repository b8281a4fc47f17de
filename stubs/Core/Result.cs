// Stand-in for the portal framework (Welririx.Core): results, empty-value sentinels and lenient conversions.
using System;
using System.Globalization;

namespace Welririx.Core
{
	/// <summary>How bad a result is. A plain success has no severity (0); Information and Warning still count as success.</summary>
	public enum ResultSeverity
	{
		Information = 1,
		Warning = 2,
		Error = 3,
		Internal = 4,
		Fatal = 5,
		SYSTEM = 6
	}

	public enum WarningNumber
	{
		NoDataFound = 100
	}

	/// <summary>The outcome of an operation. Results combine with +: the worse one, or the first of two equally bad, is kept.</summary>
	[Serializable]
	public class Result
	{
		private readonly long code;
		private readonly ResultSeverity severity;
		private readonly string description;
		[NonSerialized] private readonly object source;
		private readonly Exception exception;

		private Result() : this(null, 0, 0, "", null) { }

		public Result(object source, long code, ResultSeverity severity, string description) : this(source, code, severity, description, null) { }

		public Result(object source, long code, ResultSeverity severity, string description, Exception exception)
		{
			this.source = source;
			this.code = code;
			this.severity = severity;
			this.description = description ?? (exception != null ? exception.Message : "");
			this.exception = exception;
		}

		public Result(long code, ResultSeverity severity, string description) : this(null, code, severity, description, null) { }

		public Result(long code, ResultSeverity severity, Exception exception) : this(null, code, severity, null, exception) { }

		public Result(long code, ResultSeverity severity, string description, Exception exception) : this(null, code, severity, description, exception) { }

		public static Result Success { get { return new Result(); } }

		public static Result NoDataFound
		{
			get { return new Result(null, (long)WarningNumber.NoDataFound, ResultSeverity.Warning, "No data found."); }
		}

		public bool IsSuccess { get { return severity < ResultSeverity.Error; } }

		public bool HasFailed { get { return !IsSuccess; } }

		public bool IsNoDataFound { get { return code == (long)WarningNumber.NoDataFound; } }

		public long Code { get { return code; } }

		public string Description { get { return description; } }

		public ResultSeverity Severity { get { return severity; } }

		public static Result operator +(Result first, Result second)
		{
			if (first == null) return second ?? Success;
			if (second == null) return first;
			return second.severity > first.severity ? second : first;
		}
	}

	/// <summary>The values that stand for "nothing" in components and controls.</summary>
	public static class NullDefault
	{
		public static string StringDefault { get { return ""; } }

		/// <summary>The "no record" key.</summary>
		public static int IntDefault { get { return 1; } }

		public static bool BoolDefault { get { return false; } }

		public static DateTime DateTimeDefault { get { return new DateTime(1, 1, 1); } }
	}

	/// <summary>Lenient conversions: what cannot be converted becomes the NullDefault value.</summary>
	public static class Converter
	{
		public static int CastToInt(object value)
		{
			int result;
			if (value is int) return (int)value;
			if (value != null && !(value is DBNull) && int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
				return result;
			return NullDefault.IntDefault;
		}

		public static long CastToLong(object value)
		{
			long result;
			if (value != null && !(value is DBNull) && long.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
				return result;
			return NullDefault.IntDefault;
		}

		public static string CastToString(object value)
		{
			if (value == null || value is DBNull) return NullDefault.StringDefault;
			return value.ToString();
		}
	}
}
