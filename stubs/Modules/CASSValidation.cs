// Stand-in for the sibling module Welririx.CASSValidation, the address-certification service: it only checks that an
// address is complete and well formed (street, city, a two-letter state, a 5- or 9-digit zip). The contact module
// reaches it only behind the "CASS Certification" licence, which the stand-in user never holds.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Welririx.Core;

namespace Welririx.CASSValidation
{
	public class CASSHelper
	{
		public CASSHelper(object setup)
		{
		}

		/// <summary>Checks the address of a contact, read from its properties AddressLine1, City, State and PostalCode.</summary>
		public Result ValidateContact(object contact, string componentName)
		{
			Func<string, string> read = name =>
			{
				var property = contact == null ? null : contact.GetType().GetProperty(name);
				return Convert.ToString(property == null ? null : property.GetValue(contact, null)).Trim();
			};
			var faults = new List<string>();
			if (read("AddressLine1").Length == 0) faults.Add("the street address is missing");
			if (read("City").Length == 0) faults.Add("the city is missing");
			if (!Regex.IsMatch(read("State"), "^[A-Za-z]{2}$")) faults.Add("the state is not a two-letter code");
			if (!Regex.IsMatch(read("PostalCode"), @"^\d{5}(-?\d{4})?$")) faults.Add("the zip code is not 5 or 9 digits");
			if (faults.Count == 0)
				return Result.Success;
			return new Result(this, 0, ResultSeverity.Error, "The " + componentName + " address could not be certified: " + string.Join(", ", faults) + ".");
		}
	}
}
