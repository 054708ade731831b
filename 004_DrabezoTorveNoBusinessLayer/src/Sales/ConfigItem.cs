/*
 * Wraps one sales configuration row read-only, giving its id, description, active flag and type. A
 * translated description is used when ConnectedUser.Translations has one for the id and language.
 */
using System;
using static Drabezo.TorveNo.DataLayer.DLSales;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
   public class ConfigItem : BusinessObject
   {
      #region Members

      private readonly STCONFIGRow mRow;

      #endregion

      #region Constructors

      public ConfigItem(ConnectedUser aConnectedUser, STCONFIGRow aRow)
      {
         ConnectedUser = aConnectedUser;
         mRow = aRow;
      }

      #endregion

      #region Properties

      public Int32 Id
      {
         get { return mRow.config_id; }
      }

      public String Description
      {
         get { return mRow.description; }
      }

      public String DescriptionTranslation(String langid)
      {
         String trans = ConnectedUser.Translations.Translate(Id, TranslationType.SaleConfigItem, langid);
         // An empty translation means none was found, so the stored description is returned
         // instead.
         if(trans!=String.Empty) return trans;
         return Description;
      }

      public Boolean Active
      {
         get { return mRow.active; }
      }

      public ConfigItemType ConfigType
      {
         // The stored config_type number is cast to ConfigItemType as it is.
         get { return (ConfigItemType)mRow.config_type; }
      }

      #endregion
   }
}
