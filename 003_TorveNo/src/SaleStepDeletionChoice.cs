namespace TorveNo
{
    // The answer of SaleStepDeletionWindow.
    public enum SaleStepDeletionChoice { Cancel, Interrupt, Move, Replan }
}
