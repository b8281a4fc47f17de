namespace Welririx.Resources {

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// Whether credit rating is set up: the one row of CREDITRATINGSETUP.
	/// </summary>
	public interface ICreditRatingSetup : IComponent, IReadOnlyComponent {

		/// <summary>Sets isSetup when credit rating is set up (false when there is no setup row).</summary>
		Result IsSetup(ref bool isSetup);
	}

	[Serializable]
	public class CreditRatingSetup : Component, ICreditRatingSetup {

		private static readonly SchemaTable schema = new SchemaTable("CreditRatingSetup", "CREDITRATINGSETUP")
			.Column("SetupKey", "SETUPKEY")
			.Column("IsSetup", "ISSETUP");

		public override SchemaTable GetTheSchemaTable() { return schema; }

		public Result IsSetup(ref bool isSetup) {
			Result result = Load(new DBOperativeCollection());
			isSetup = !result.IsNoDataFound && GetFlag("ISSETUP");
			return result.HasFailed ? result : Result.Success;
		}
	}

	/// <summary>
	/// One credit rating of an identity, as of a date.
	/// </summary>
	[Serializable]
	public class CreditHistory : Component {

		private static readonly SchemaTable schema = new SchemaTable("CreditHistory", "CREDITHISTORY")
			.Column("CreditHistoryKey", "CREDITHISTKEY")
			.Reference("Identity", "IDKEY", "ContactIdentity")
			.Column("HistoryDate", "HISTDATE")
			.Column("Rating", "RATING")
			.Column("Score", "SCORE");

		public override SchemaTable GetTheSchemaTable() { return schema; }

		public DateTime HistoryDate { get { return GetDate("HISTDATE"); } }

		public string Rating { get { return GetString("RATING"); } }

		public int Score { get { return GetInt("SCORE"); } }
	}

	public interface ICreditHistoryCollection : IComponent, IReadOnlyComponent, IComponentCollection, IEnumerable {

		/// <summary>Loads the credit history of an identity, by date in the given order.</summary>
		Result LoadCreditHistory(int identityKey, OrderByDirection direction);
	}

	[Serializable]
	public class CreditHistoryCollection : ComponentCollection<CreditHistory>, ICreditHistoryCollection {

		public Result LoadCreditHistory(int identityKey, OrderByDirection direction) {
			DBOperativeCollection where = new DBOperativeCollection();
			where.Add(new IDOperativeByCommonID("Resources", "CreditHistory.Identity", identityKey));
			Result result = Load(where);
			List<CreditHistory> rows = Items.OrderBy(row => row.HistoryDate).ToList();
			if (direction == OrderByDirection.Descending)
				rows.Reverse();
			Items.Clear();
			rows.ForEach(Items.Add);
			return result;
		}
	}

	/// <summary>
	/// An identity's name with its latest credit rating and score.
	/// </summary>
	[Serializable]
	public class IdentityCreditScoreInformation {

		private string identityFullName = "";
		private string identityCreditRating = "";

		public string IdentityFullName { get { return identityFullName; } set { identityFullName = value ?? ""; } }

		public string IdentityCreditRating { get { return identityCreditRating; } set { identityCreditRating = value ?? ""; } }

		public int IdentityCreditScore { get; set; }
	}
}
