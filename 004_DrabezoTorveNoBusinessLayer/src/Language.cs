/*
 * Loads the GUI languages into Language objects that copy the id and description of each row, and
 * finds one by id ignoring case. A second constructor builds the list from an already loaded table
 * without a database call.
 */
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLGeneral;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Language : BusinessObject
    {
        public string Id { get; }
        public string Description { get; }
        public Language(STGUILANGRow row)
        {
            Id = row.lang_id;
            Description = row.description;
        }
    }

    public class Languages : BaseEnumerable<Language>
    {
        public Languages(ConnectedUser connectedUser) : base(connectedUser)
        {
            Refresh();
        }
        public Languages(ConnectedUser connectedUser, STGUILANGDataTable data) : base(connectedUser)
        {
            lock (Lock)
            {
                Items = data.Cast<STGUILANGRow>().Select(row => new Language(row)).ToList();
            }
        }

        public void Refresh()
        {
            // The table is disposed after mapping. Each Language keeps its own copied values, so
            // nothing uses the table afterwards.
            using (STGUILANGDataTable t = new STGUILANGDataTable())
            {
                using (var ta = TableAdapters.GUILanguagesTableAdapter)
                {
                    ta.Fill(t);
                    lock (Lock)
                    {
                        Items = t.Cast<STGUILANGRow>().Select(r => new Language(r)).ToList();
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when no id matches or when the list is not set.
        /// </summary>
        public Language FindById(string aId)
        {
            lock (Lock)
            {
                return Items?.FirstOrDefault(l => l.Id.Equals(aId, System.StringComparison.OrdinalIgnoreCase));
            }
        }
    }
}
