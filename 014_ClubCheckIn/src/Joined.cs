// Classes this program shares with other parts, compiled from their files (see the csproj's
// "Joined from other parts"): the touch dialog of 002 and the smart card imports of 009.
// ValvozoSCardI2C names its PC/SC request as Main.SCARD_IO_REQUEST, which here is this
// program's main form.
global using TouchDialog = ClubUpgrader.TouchDialog;
global using ValvozoSCardI2C = ClubBarTender.ValvozoSCardI2C;
global using Main = ClubCheckIn.Main;
