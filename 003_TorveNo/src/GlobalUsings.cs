// The names below stand in more than one imported namespace; in this program they always mean these.
global using ClientSettings = Drabezo.TorveNo.Logon.ClientSettings;
global using Activity = Drabezo.TorveNo.BusinessLayer.Activity;
global using AppTheme = ClubMaintenance.AppTheme;
