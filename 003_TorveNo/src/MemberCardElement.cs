namespace TorveNo
{
    // The parts of a member card whose place is set in IdCardSettingsWindow.
    public enum MemberCardElement { Photo, Member, Club, Id, Barcode }
}
