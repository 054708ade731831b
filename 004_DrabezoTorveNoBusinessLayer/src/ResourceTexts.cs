/*
 * Reads and saves the GUI resource texts through the table adapter, for one language or for all,
 * and makes the connected user reload its resources.
 */
using System;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;


namespace Drabezo.TorveNo.BusinessLayer
{
    public class ResourceTexts : BusinessObject
    {
        public ResourceTexts(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        public STGUIRESOURCESDataTable GetData(string aLangId)
        {
            STGUIRESOURCESDataTable resourcesTable = new STGUIRESOURCESDataTable();
            using (STGUIRESOURCESTableAdapter resourceTable = this.TableAdapters.GUIResourcesTableAdapter)
            {
                // A null or empty language id loads the rows for every language.
                if (String.IsNullOrEmpty(aLangId))
                {
                    resourceTable.Fill(resourcesTable);
                }
                else
                {
                    resourceTable.FillByLangId(resourcesTable, aLangId);
                }

                return resourcesTable;
            }
        }

        public void Update(STGUIRESOURCESDataTable aTable)
        {
            if (aTable == null)
            {
                // A null table is ignored.
                return;
            }

            using (STGUIRESOURCESTableAdapter resourceTable = this.TableAdapters.GUIResourcesTableAdapter)
            {
                resourceTable.Update(aTable);
            }
        }

        public void Reload()
        {
            // Clears the cached resources before asking for a refresh of the "RESOURCES" part.
            this.ConnectedUser.LanguageResources = null;
            this.ConnectedUser.RefreshMyTorveNo("RESOURCES");
        }

    }
}
