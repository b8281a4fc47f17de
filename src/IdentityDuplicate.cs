namespace Welririx.Resources {

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Welririx.Core;
	using Welririx.Core.AccessControl;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A link that marks one identity as a duplicate (or alias) of its primary identity.
	/// </summary>
	public interface IIdentityDuplicate : IComponent, IReadOnlyComponent {

		int IdentityDuplicateKey { get; set; }

		IContactIdentity PrimaryContact { get; set; }

		IContactIdentity DuplicateContact { get; set; }

		/// <summary>An alias of the primary, rather than a duplicate record of it.</summary>
		bool IsAlias { get; set; }

		/// <summary>True when the link is no stored record.</summary>
		bool IsNullRec { get; }

		Result Add();

		Result Delete();
	}

	[Serializable]
	public class IdentityDuplicate : Component, IIdentityDuplicate {

		/// <summary>An identity linked to itself.</summary>
		public const long SelfLinkCode = 44171999L;
		/// <summary>An identity with two primaries.</summary>
		public const long TwoPrimariesCode = 44171997L;
		/// <summary>A chain of primaries that comes back to where it began.</summary>
		public const long CircularCode = 44171998L;

		private static readonly SchemaTable schema = new SchemaTable("IdentityDuplicate", "IDENTITYDUPLICATE")
			.Column("IdentityDuplicateKey", "IDDUPKEY")
			.Reference("PrimaryContact", "PRIMARY_IDKEY", "ContactIdentity")
			.Reference("DuplicateContact", "DUPLICATE_IDKEY", "ContactIdentity")
			.Column("IsAlias", "ISALIAS");

		public override SchemaTable GetTheSchemaTable() { return schema; }

		public int IdentityDuplicateKey { get { return GetInt("IDDUPKEY"); } set { SetValue("IDDUPKEY", value); } }

		public IContactIdentity PrimaryContact { get { return GetReference<ContactIdentity>("PRIMARY_IDKEY"); } set { SetReference("PRIMARY_IDKEY", value); } }

		public IContactIdentity DuplicateContact { get { return GetReference<ContactIdentity>("DUPLICATE_IDKEY"); } set { SetReference("DUPLICATE_IDKEY", value); } }

		public bool IsAlias { get { return GetFlag("ISALIAS"); } set { SetValue("ISALIAS", value); } }

		public bool IsNullRec { get { return IdentityDuplicateKey <= NullDefault.IntDefault; } }

		/// <summary>
		/// Checks the links as they would stand once the pending changes are saved: the stored links, less those
		/// deleted, with the links of explicitDuplicates and explicitPrimary (which replace stored ones of the same key).
		/// </summary>
		public static Result VerifyCanAddLinks(IAccessUser user, IIdentityDuplicateCollection deleted, IIdentityDuplicateCollection explicitDuplicates, IIdentityDuplicateCollection explicitPrimary) {
			return Verify(deleted.Cast<IdentityDuplicate>(), explicitDuplicates.Cast<IdentityDuplicate>().Concat(explicitPrimary.Cast<IdentityDuplicate>()));
		}

		/// <summary>
		/// Checks the links as they would stand once the links of existing and toAdd join the stored ones.
		/// </summary>
		public static Result VerifyCanAddLinks(IAccessUser user, IIdentityDuplicateCollection existing, IIdentityDuplicateCollection toAdd) {
			return Verify(new IdentityDuplicate[0], existing.Cast<IdentityDuplicate>().Concat(toAdd.Cast<IdentityDuplicate>()));
		}

		/// <summary>No identity may be its own duplicate, have two primaries, or be its own primary through others.</summary>
		private static Result Verify(IEnumerable<IdentityDuplicate> deleted, IEnumerable<IdentityDuplicate> pending) {
			Result result = Result.Success;
			IdentityDuplicateCollection stored = new IdentityDuplicateCollection();
			result += stored.Load(new DBOperativeCollection());
			HashSet<int> replaced = new HashSet<int>(deleted.Concat(pending).Select(link => link.IdentityDuplicateKey));
			Dictionary<int, int> primaryOf = new Dictionary<int, int>();
			foreach (IdentityDuplicate link in stored.Cast<IdentityDuplicate>().Where(link => !replaced.Contains(link.IdentityDuplicateKey)).Concat(pending)) {
				int duplicate = Converter.CastToInt(link.GetReferenceKey("DUPLICATE_IDKEY"));
				int primary = Converter.CastToInt(link.GetReferenceKey("PRIMARY_IDKEY"));
				if (duplicate == primary)
					return new Result(SelfLinkCode, ResultSeverity.Error, "An identity cannot be a duplicate of itself.");
				if (primaryOf.ContainsKey(duplicate))
					return new Result(TwoPrimariesCode, ResultSeverity.Error, "An identity cannot have two primary identities.");
				primaryOf[duplicate] = primary;
			}
			foreach (int start in primaryOf.Keys) {
				int next = start;
				for (int steps = 0; steps < primaryOf.Count && primaryOf.TryGetValue(next, out next); steps++)
					if (next == start)
						return new Result(CircularCode, ResultSeverity.Error, "An identity cannot be a primary of its own primary.");
			}
			return result.HasFailed ? result : Result.Success;
		}
	}

	public interface IIdentityDuplicateCollection : IComponent, IReadOnlyComponent, IComponentCollection, IEnumerable {

		Result Add(IIdentityDuplicate duplicate);

		Result Remove(IIdentityDuplicate duplicate);
	}

	[Serializable]
	public class IdentityDuplicateCollection : ComponentCollection<IdentityDuplicate>, IIdentityDuplicateCollection {

		public Result Add(IIdentityDuplicate duplicate) { return base.Add((IdentityDuplicate)duplicate); }

		public Result Remove(IIdentityDuplicate duplicate) { return base.Remove((IdentityDuplicate)duplicate); }
	}
}
