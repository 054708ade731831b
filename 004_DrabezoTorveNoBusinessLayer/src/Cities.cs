/*
 * Keeps an in-memory list of cities, each with country code, name and zip. The list is filled
 * either from the database through a table adapter or from a table the caller supplies. It answers
 * lookups by name prefix, by zip or by exact name. Reads and replacements of Items take the
 * inherited Lock.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Cities : BaseEnumerable<City>
    {
        /// <summary>
        /// Returns a new list on every call, so changing it does not alter Items.
        /// </summary>
        public List<City> GetList { get { return new List<City>(Items); } }

        public Cities(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            using (var mCities = new STCITYDataTable())
            {
                using (var mCitiesTA = TableAdapters.Create<DLGeneralTableAdapters.STCITYTableAdapter>())
                {
                    // Loads every city row. The table and the adapter are disposed once LoadItems
                    // has copied the values into City objects.
                    mCitiesTA.Fill(mCities);

                    InsertLoggingInformation("New", "Cities");

                    LoadItems(mCities);
                }
            }
        }

        public Cities(ConnectedUser aConnectedUser, STCITYDataTable aCities) : base(aConnectedUser)
        {
            LoadItems(aCities);
        }

        private void LoadItems(STCITYDataTable mCities)
        {
            lock (Lock)
            {
                // Replaces Items as a whole rather than adding to it.
                Items = mCities.Rows.Cast<STCITYRow>().Select(row => new City(row)).ToList();
            }
        }

        public void ClearAll()
        {
            lock (Lock)
            {
                Items.Clear();
            }
        }

        /// <summary>
        /// Prefix matches the start of a name and ignores case, so "ber" finds "Berlin". Zip needs
        /// an exact, case-sensitive match and returns every city sharing that zip. Any other mode
        /// throws.
        /// </summary>
        public List<string> GetCityData(string input, CitySearchMode mode)
        {
            if (string.IsNullOrEmpty(input)) return new List<string>();

            lock (Lock)
            {
                List<string> result;

                switch (mode)
                {
                    case CitySearchMode.Prefix:
                        result = Items.Where(c => c.Name.StartsWith(input, StringComparison.OrdinalIgnoreCase)).Select(c => c.Name).ToList();
                        break;
                    case CitySearchMode.Zip:
                        result = Items.Where(c => c.Zip == input).Select(c => c.Name).ToList();
                        break;

                    default:
                        throw new ArgumentException("This does not return List<string>", nameof(mode));
                }

                return result;
            }
        }

        /// <summary>
        /// Only CityName mode is accepted. It returns the zip of the first city whose name matches
        /// while ignoring case, or an empty string when none matches.
        /// </summary>
        public string GetCityData(string input, CitySearchMode mode, bool singleValue)
        {
            if (string.IsNullOrEmpty(input)) return string.Empty;

            lock (Lock)
            {
                string result;

                if (mode == CitySearchMode.CityName)
                {
                    result = Items.Where(c => c.Name.Equals(input, StringComparison.OrdinalIgnoreCase)).Select(c => c.Zip).FirstOrDefault() ?? string.Empty;
                }

                else throw new ArgumentException("This does not return string", nameof(mode));

                return result;
            }
        }
    }

    public class City : BusinessObject
    {
        public string CountryCode { get; }
        public string Name { get; }
        public string Zip { get; }

        /// <summary>
        /// Copies the row values, so the City does not depend on the data table after construction.
        /// </summary>
        public City(STCITYRow row)
        {
            CountryCode = row.country_code;
            Name = row.name;
            Zip = row.zip;
        }
    }
}
