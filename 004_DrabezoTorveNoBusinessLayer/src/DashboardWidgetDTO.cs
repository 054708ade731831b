using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// DTO voor een widget op het dashboard: welke widget, hoe weergegeven, met welk filter en hoe breed.
    /// </summary>
    public class DashboardWidgetDTO
    {
        /// <summary>Bepaalt de indentificatie van de widget. bijv "List.Membership"</summary>
        public string Id { get; set; }
        /// <summary>De manier van weergeven die gebruikt wordt voor de widget</summary>
        public string View { get; set; }
        /// <summary>De gekozen filter (zoals tijdsperiode) die toegpast wordt bij de widget</summary>
        public string Filter { get; set; }
        /// <summary>De breedte van de widget (standaard 2).</summary>
        public int Span { get; set; } = 2;
    }

    /// <summary>
    /// Layout voor het dashboard. Het geheel is opgebouwd uit één of meerdere widgets. De attributen bepalen hoe de widget wordt weergegeven.
    /// </summary>
    public class DashboardLayoutDTO
    {
        /// <summary>
        /// Starts as an empty list, so a new layout has no widgets and is never null.
        /// </summary>
        public List<DashboardWidgetDTO> Widgets { get; set; } = new List<DashboardWidgetDTO>();
    }

}
