/*
 * Returns the raw image bytes of the subscription option whose id is in pairs[0], or null when
 * pairs is empty, the option is unknown, or the lookup throws.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Helpers.ImageResolvers
{
    using System;

    public class SubscriptionOptionImageResolver : IImageResolver
    {
        public byte[] Resolve(ConnectedUser _connectUser, string[] pairs)
        {
            if (pairs == null || pairs.Length < 1) return null;

            var optionIdStr = pairs[0];

            // int.Parse sits outside the try, so a non-numeric id throws instead of returning
            // null.
            var id = int.Parse(optionIdStr);

            try
            {
                var option = _connectUser.Options.FindById(id);
                if (option == null) return null;

                var imageRaw = option.ImageRaw;

                if (_connectUser.LoggingMode == LoggingMode.Full) _connectUser.InsertLoggingInformation($"optionId: {id}", nameof(SubscriptionOptionImageResolver));

                return imageRaw;
            }
            catch (Exception error)
            {
                _connectUser.InsertLoggingError(error, "Resolve");

                return null;
            }
        }
    }
}
