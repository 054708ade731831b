// The classes the desktop shares with the maintenance program (007), linked in by TorveNo.csproj.
global using MessageDialog = ClubMaintenance.MessageDialog;
global using RelayCommand = ClubMaintenance.RelayCommand;
// The linked MessageDialog translates through the desktop's T.
global using T = TorveNo.T;
// PAX payments go through the front desk's (005) wait window; it finds the desktop's App, Currency and DebugLog.
global using PaxWaitWindow = Club_Desk.PaxWaitWindow;
global using App = TorveNo.App;
global using Currency = TorveNo.Currency;
global using DebugLog = TorveNo.DebugLog;
