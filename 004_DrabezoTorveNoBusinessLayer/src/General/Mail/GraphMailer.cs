/*
 * Sends mail through Microsoft Graph from a named mailbox, using the Graph client held by the
 * connected user. TrySendMail builds one Message from its arguments and then takes one of two
 * paths. Without a message-id callback, it sends with a single SendMail call. With a callback, it
 * creates a draft, reads the draft's Internet Message-ID through ResolveOutboundMessageId, sends
 * the draft, and removes the draft through TryDeleteDraft if the send throws. Failures are logged
 * on the connected user and reported as false rather than thrown.
 */
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Kiota.Http.HttpClientLibrary.Middleware.Options;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Drabezo.TorveNo.BusinessLayer.General.Mail
{
    /// <summary>
    /// Describes one image to embed in an HTML body. ContentId becomes the attachment's content id
    /// and is also used as the attachment name when Name is empty.
    /// </summary>
    public class InlineImage
    {
        public string ContentId;
        public string ContentType;
        public string Name;
        public byte[] Bytes;
    }

    public static class GraphMailer
    {
        public const string NoReplyAddress = "noreply@mailsender.example";

        public static async Task<bool> TrySendMail(ConnectedUser aConnectedUser, string aMailbox, string aTo, string aSubject, string aBody, bool aHtmlBody = false, List<InlineImage> aInlineImages = null, List<Recipient> aCcRecipients = null, string aReplyTo = null, IDictionary<string, string> aHeaders = null, byte[] aFileAttachment = null, string aFileAttachmentName = null, string aFileAttachmentType = null, Action<string> aOnOutboundMessageId = null, List<Recipient> aBccRecipients = null)
        {
            try
            {
                var lClient = aConnectedUser.GraphServiceClientTorveNo;

                var lMessage = new Message
                {
                    Subject = aSubject,
                    Body = new ItemBody { ContentType = aHtmlBody ? BodyType.Html : BodyType.Text, Content = aBody },
                    ToRecipients = new List<Recipient> { new Recipient { EmailAddress = new EmailAddress { Address = aTo } } }
                };

                // A file attachment is added only with non-empty bytes and a non-blank name. Its
                // content type falls back to application/octet-stream.
                if (aFileAttachment != null && aFileAttachment.Length > 0 && !string.IsNullOrWhiteSpace(aFileAttachmentName))
                {
                    lMessage.Attachments = new List<Attachment>
                    {
                        new FileAttachment
                        {
                            Name = aFileAttachmentName,
                            ContentType = string.IsNullOrWhiteSpace(aFileAttachmentType) ? "application/octet-stream" : aFileAttachmentType,
                            ContentBytes = aFileAttachment
                        }
                    };
                }

                if (aCcRecipients != null && aCcRecipients.Count > 0)
                {
                    lMessage.CcRecipients = aCcRecipients;
                }
                if (aBccRecipients != null && aBccRecipients.Count > 0)
                {
                    lMessage.BccRecipients = aBccRecipients;
                }

                if (!string.IsNullOrWhiteSpace(aReplyTo))
                {
                    lMessage.ReplyTo = new List<Recipient> { new Recipient { EmailAddress = new EmailAddress { Address = aReplyTo.Trim() } } };
                }

                if (aHeaders != null && aHeaders.Count > 0)
                {
                    var lHeaders = new List<InternetMessageHeader>();
                    foreach (var lHeader in aHeaders)
                    {
                        // Only keys starting with "x-", in any case, are passed on, and other keys
                        // are dropped silently. If none remain, the message gets no custom headers
                        // at all.
                        if (!string.IsNullOrWhiteSpace(lHeader.Key) && lHeader.Key.StartsWith("x-", StringComparison.OrdinalIgnoreCase))
                        {
                            lHeaders.Add(new InternetMessageHeader { Name = lHeader.Key, Value = lHeader.Value ?? string.Empty });
                        }
                    }
                    if (lHeaders.Count > 0)
                    {
                        lMessage.InternetMessageHeaders = lHeaders;
                    }
                }

                if (aInlineImages != null && aInlineImages.Count > 0)
                {
                    var lAttachments = new List<Attachment>();
                    foreach (var lImage in aInlineImages)
                    {
                        // Each image becomes an inline file attachment, matched to the body by its
                        // ContentId.
                        lAttachments.Add(new FileAttachment
                        {
                            OdataType = "#microsoft.graph.fileAttachment",
                            Name = string.IsNullOrEmpty(lImage.Name) ? lImage.ContentId : lImage.Name,
                            ContentType = lImage.ContentType,
                            ContentBytes = lImage.Bytes,
                            ContentId = lImage.ContentId,
                            IsInline = true
                        });
                    }
                    lMessage.Attachments = lAttachments;
                }

                // The draft path exists because SendMail returns no message. Creating the message
                // in the mailbox first gives it a Graph id and an Internet Message-ID that can be
                // handed to the caller.
                if (aOnOutboundMessageId != null)
                {
                    var lDraft = await lClient.Users[aMailbox].Messages.PostAsync(lMessage);

                    string lOutboundId = await ResolveOutboundMessageId(aConnectedUser, lClient, aMailbox, lDraft);

                    try
                    {
                        // MaxRetry = 0 switches off the client's retry handler for this request,
                        // so the send is attempted once and is not repeated after a failure.
                        await lClient.Users[aMailbox].Messages[lDraft.Id].Send.PostAsync(rc => rc.Options.Add(new RetryHandlerOption { MaxRetry = 0 }));
                    }
                    catch (Exception)
                    {
                        // Removes the unsent draft from the mailbox, then rethrows so the outer
                        // catch logs the error and returns false. The callback is not called in
                        // that case.
                        await TryDeleteDraft(lClient, aMailbox, lDraft.Id);
                        throw;
                    }
                    // Runs only after a successful send. The id may be an empty string if it could
                    // not be resolved.
                    aOnOutboundMessageId(lOutboundId);
                    return true;
                }

                // SaveToSentItems keeps a copy in the mailbox's sent folder. Retries are switched
                // off here as well.
                await lClient.Users[aMailbox].SendMail.PostAsync(new Microsoft.Graph.Users.Item.SendMail.SendMailPostRequestBody { Message = lMessage, SaveToSentItems = true }, rc => rc.Options.Add(new RetryHandlerOption { MaxRetry = 0 }));
                return true;
            }
            catch (Exception ex)
            {
                // The log entry names the recipient and the mailbox and adds one level of inner
                // exception message.
                var lErrorMessage = ex.Message;
                if (ex.InnerException != null)
                {
                    lErrorMessage += " | inner: " + ex.InnerException.Message;
                }
                aConnectedUser.InsertLoggingError("SendMail to [" + aTo + "] via mailbox [" + aMailbox + "] failed: " + lErrorMessage, "GraphMailer.TrySendMail");
                return false;
            }
        }

        /// <summary>
        /// Uses the InternetMessageId already on the draft when it is present. Otherwise, if the
        /// draft has a Graph id, it fetches only that property again. It returns an empty string
        /// when the draft is null, has no id or the lookup fails. A failed lookup is logged as a
        /// warning, not thrown, so the caller still goes on to send.
        /// </summary>
        public static async Task<string> ResolveOutboundMessageId(ConnectedUser aConnectedUser, GraphServiceClient aClient, string aMailbox, Message aDraft)
        {
            var lId = (aDraft?.InternetMessageId ?? string.Empty).Trim();
            if (lId.Length > 0 || aDraft?.Id == null) return lId;

            try
            {
                var lPatched = await aClient.Users[aMailbox].Messages[aDraft.Id].GetAsync(rc => rc.QueryParameters.Select = new[] { "internetMessageId" });
                return (lPatched?.InternetMessageId ?? string.Empty).Trim();
            }
            catch (Exception eResolve)
            {
                aConnectedUser.InsertLoggingWarning("Message-ID of the outgoing mail in [" + aMailbox + "] could not be read: " + eResolve.Message, "GraphMailer.ResolveOutboundMessageId");
                return string.Empty;
            }
        }


        public static async Task TryDeleteDraft(GraphServiceClient aClient, string aMailbox, string aDraftId)
        {
            // A null or empty id means there is nothing to delete. Errors from the delete are
            // swallowed, so they cannot replace the exception the caller rethrows.
            if (string.IsNullOrEmpty(aDraftId)) return;
            try
            {
                await aClient.Users[aMailbox].Messages[aDraftId].DeleteAsync();
            }
            catch (Exception)
            {
            }
        }
    }
}
