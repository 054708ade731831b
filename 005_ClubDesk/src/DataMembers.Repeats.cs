namespace Club_Desk
{
    /// <summary>
    /// Explicit values suggest these numbers are stored or exchanged outside the program; changing
    /// them would misread existing slips.
    /// </summary>
    enum CashSlipKind
    {
        CashIn       = 0,
        CashOut      = 1,
        StartBalance = 2,
        EndBalance   = 3
    }

    /// <summary>
    /// Outcomes of the ID-card matching dialog; Cancel is first so a default value means nothing
    /// was chosen.
    /// </summary>
    internal enum EidChoice
    {
        Cancel,
        CreateNew,
        OpenMatched,
        UpdateCurrent,
        Merge,
        AddAsGuest
    }
}
