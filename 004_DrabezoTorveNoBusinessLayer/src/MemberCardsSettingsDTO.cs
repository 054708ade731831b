using System.Collections.Generic;
using System.Text.Json;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// DTO voor de volgorde en zichtbaarheid van de ledenkaarten.
    /// </summary>
    public class MemberCardsSettingsDTO
    {
        /// <summary>
        /// Ontvangt een lijst van kaartnamen, waarbij de volgorde de volgorde van de kaarten bepaalt en de aanwezigheid in de lijst de zichtbaarheid van de kaarten.
        /// </summary>
        public List<string> Cards { get; set; }

        /// <summary>
        /// Per-card column and position, next to the plain ordered list in Cards.
        /// </summary>
        public List<MemberCardOrderDTO> Card { get; set; }


        /// <summary>
        /// Returns the enum names as strings, in the default order.
        /// </summary>
        public List<string> GetDefaultSettings()
        {
            return new List<string>()
            {
                MemberCardsSettingsEnum.GeneralInfo.ToString(),
                MemberCardsSettingsEnum.AdditionalInfo.ToString(),
                MemberCardsSettingsEnum.FinancialInfo.ToString(),
                MemberCardsSettingsEnum.CompanyInfo.ToString(),
                MemberCardsSettingsEnum.Note.ToString()
            };
        }
    }

    public class MemberCardOrderDTO
    {
        public string CardId { get; set; }
        /// <summary>
        /// Column and Position are plain numbers with no range check here.
        /// </summary>
        public int Column { get; set; }
        public int Position { get; set; }
    }




}
