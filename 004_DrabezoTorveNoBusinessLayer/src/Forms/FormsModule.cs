namespace Drabezo.TorveNo.BusinessLayer.Forms
{
    /// <summary>
    /// The switch of the forms module (forms_enabled): while it is off no form is offered or kept.
    /// </summary>
    public static class FormsModule
    {
        public const string EnabledParameter = "forms_enabled";

        public static bool IsEnabled(ConnectedUser aConnectedUser)
        {
            return aConnectedUser != null && (aConnectedUser.GetParameterValue(EnabledParameter) ?? string.Empty).Trim() == "1";
        }
    }
}
