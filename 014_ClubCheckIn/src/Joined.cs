// Classes this program shares with other parts, compiled from their files (see the csproj's
// "Joined from other parts"): the touch dialog of 002, the smart card imports of 009 and the
// PC/SC request they take (016's SCARD_IO_REQUEST, as 009 uses it).
global using TouchDialog = ClubUpgrader.TouchDialog;
global using ValvozoSCardI2C = ClubBarTender.ValvozoSCardI2C;
global using Club_BarTender_Wpf.Helpers;
