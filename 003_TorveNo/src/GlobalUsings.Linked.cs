// The classes the desktop shares with the maintenance program (007), linked in by TorveNo.csproj.
global using MessageDialog = ClubMaintenance.MessageDialog;
global using RelayCommand = ClubMaintenance.RelayCommand;
// The linked MessageDialog translates through the desktop's T.
global using T = TorveNo.T;
