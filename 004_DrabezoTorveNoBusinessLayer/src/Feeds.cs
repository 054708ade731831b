/*
 * Keeps an ordered list of feed posts taken from a feed data table and can mail a new community
 * post to a club's members. The first constructor loads the table through FeedLoader and, for
 * community feeds, attaches each item's replies and likes as nested collections. The second
 * constructor only wraps a table it is given, which is how those nested reply lists are built.
 * Permission checks read single characters of the "community_settings" parameter. Mailing gathers
 * plain values on the calling thread, then a background thread writes one outbox entry per
 * eligible member, rendering the mail once per language.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using System.Linq;
using System.Net;
using System.Threading;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLMember;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Feeds : BaseEnumerable<Feed>
    {
        #region Private Variables
        /// <summary>
        /// Source rows for Items; BuildItems and the count methods all read from this table.
        /// </summary>
        private STFEEDDataTable _feeds;
        private readonly Feed.FeedType _type;
        private readonly int _ownerId;
        /// <summary>
        /// Set only by Refresh; its like table is what LoadChildFeedsAndLikes reads.
        /// </summary>
        private FeedLoader _feedLoader;
        /// <summary>
        /// Passed to FeedLoader unchanged; nested reply lists are always built with 0.
        /// </summary>
        private int _days;
        // Token the template authors use in the post mail.
        public const string PostToken = "[COMMUNITYPOST]";
        #endregion

        #region Constructors
        public Feeds(ConnectedUser connectedUser, Feed.FeedType type, int ownerId, int days = 0) : base(connectedUser)
        {
            _type = type;
            _ownerId = ownerId;
            _days = days;
            Refresh();
        }

        /// <summary>
        /// Does not call Refresh, so _feedLoader stays unset and no replies or likes are attached
        /// below this level.
        /// </summary>
        public Feeds(ConnectedUser connectedUser, STFEEDDataTable feeds, int ownerId, int days = 0) : base(connectedUser)
        {
            _feeds = feeds;
            _ownerId = ownerId;
            _days = days;
            BuildItems();
        }
        #endregion

        #region Generic Methods
        public void Refresh()
        {
            _feedLoader = new FeedLoader(ConnectedUser, (int)_type, _ownerId, _days);
            _feeds = _feedLoader.FeedData;
            // Items must be rebuilt before LoadChildFeedsAndLikes, which walks Items to attach
            // replies.
            BuildItems();
            //Load childfeedsand Likes
            if (_type == Feed.FeedType.Community)
                LoadChildFeedsAndLikes();
        }

        private void BuildItems()
        {
            lock (Lock)
            {
                Items.Clear();
                // Highest feed_id comes first. Rows marked Deleted are skipped, but every other
                // row is added, replies included.
                foreach (STFEEDRow row in _feeds.Where(r => r.RowState != DataRowState.Deleted).OrderByDescending(r => r.feed_id))
                {
                    Items.Add(new Feed(ConnectedUser, row));
                }
            }
        }

        private void LoadChildFeedsAndLikes()
        {
            // Runs for every item, replies too, so a reply gets its own nested list of answers to
            // it.
            foreach (var item in Items)
            {
                var tempChildFeedTable = new STFEEDDataTable();
                var tempChildLikeTable = new STFEEDLIKEDataTable();
                foreach (STFEEDRow stFeedRow in _feeds)
                {
                    if (stFeedRow.Isparent_feed_idNull() == false && stFeedRow.parent_feed_id == item.Id)
                    {
                        // Copies the values into a new row, so the nested table does not share
                        // rows with _feeds.
                        tempChildFeedTable.Rows.Add(stFeedRow.ItemArray);
                    }
                }

                foreach (STFEEDLIKERow stFeedLikeRow in _feedLoader.FeedLikeData)
                {
                    if (stFeedLikeRow.feed_id == item.Id)
                    {
                        tempChildLikeTable.Rows.Add(stFeedLikeRow.ItemArray);
                    }
                }
                // Moves the copied rows from Added to Unchanged before they are wrapped.
                tempChildFeedTable.AcceptChanges();
                tempChildLikeTable.AcceptChanges();
                item.ChildFeeds = new Feeds(ConnectedUser,tempChildFeedTable, _ownerId, 0);
                item.FeedLikes = new FeedLikes(ConnectedUser, tempChildLikeTable);
            }
        }

        #endregion

        #region Communication

        /// <summary>
        /// Count of Feeds posted in community wall
        /// </summary>
        public int ParentFeedsCount
        {
            // Counts top-level community posts only. Replies are excluded because they have a
            // parent_feed_id.
            get { return _feeds.Where(x => x.feed_type == (int)Feed.FeedType.Community && x.Isparent_feed_idNull()).Count(); }
        }

        /// <summary>
        /// Returns Count of Community feeds posted after Logged On Date
        /// </summary>
        public int GetNewFeedNotificationCount(DateTime loggedOnDate)
        {
            // Only the date parts are compared, so a post made earlier on the logon day still
            // counts. Every row in the table is counted, not only top-level posts.
            return _feeds.Where(x => x.created_on.Date >= loggedOnDate.Date).Count();
        }

        /// <summary>
        /// Community permissions live in the community_settings string: character
        /// position 0 allow feed members to post, 1 allow comments, 2 allow sending a
        /// post by mail, 3 allow sending a post's reactions by mail.
        /// </summary>
        private bool CommunityFlag(int aOwnerId, int aPosition, char aExpected)
        {
            var parameterValue = GetParameterValue("community_settings", aOwnerId);
            // A missing or too short setting yields true. For example, with "10" and position 3
            // the check passes.
            if (string.IsNullOrEmpty(parameterValue) || parameterValue.Length <= aPosition)
                return true;
            // With "1010", position 1 holds '0', so AllowFeedMemberComments returns false.
            return parameterValue[aPosition] == aExpected;
        }

        public bool AllowFeedMemberPost(int ownerId = 0)
        {
            // Position 0 reads '0' here and '1' in AllowOnlyEmployeePost.
            return CommunityFlag(ownerId, 0, '0');
        }

        public bool AllowOnlyEmployeePost(int ownerId = 0)
        {
            return CommunityFlag(ownerId, 0, '1');
        }

        public bool AllowFeedMemberComments(int ownerId = 0)
        {
            return CommunityFlag(ownerId, 1, '1');
        }

        public bool AllowFeedMemberSendPostByMail(int ownerId = 0)
        {
            return CommunityFlag(ownerId, 2, '1');
        }

        public bool AllowFeedMemberSendPostReactionByMail(int ownerId = 0)
        {
            return CommunityFlag(ownerId, 3, '1');
        }

        public bool AllowFeedSendPostToMembersByMail(int ownerId = 0)
        {
            var parameterValue = GetParameterValue("community_settings", ownerId);
            // Unlike CommunityFlag, a missing or short setting yields false. For example, "00001"
            // enables it, while "0000" does not.
            return !string.IsNullOrEmpty(parameterValue) && parameterValue.Length > 4 && parameterValue[4] == '1';
        }

        /// <summary>
        /// Queues the member-facing new-post mail off the calling thread. The job only
        /// captures plain snapshots of the post.
        /// </summary>
        public void MailNewPostToMembers(Feed aFeed)
        {
            try
            {
                // Only top-level community posts are mailed. Replies carry a FeedParentId and are
                // skipped.
                if (aFeed == null || aFeed.Type != Feed.FeedType.Community || aFeed.FeedParentId.HasValue)
                    return;

                var ownerId = aFeed.OwnerId;
                if (!AllowFeedSendPostToMembersByMail(ownerId))
                    return;

                // The HTML is built here, before the thread starts, so the worker only touches
                // these three values.
                var post = new NewPostMail
                {
                    OwnerId = ownerId,
                    CreatedBy = aFeed.CreatedBy,
                    PostHtml = PostAsHtml(aFeed.Message, aFeed.LinkUrl),
                };
                // The lambda ignores the argument passed to Start and uses the captured post. As a
                // background thread it does not keep the process alive.
                new Thread(_ =>
                {
                    try
                    {
                        QueueNewPostMails(post);
                    }
                    catch (Exception e)
                    {
                        // An exception left uncaught on this thread would end the process, so it
                        // is logged here instead.
                        InsertLoggingError(e, true, "MailNewPostToMembers",
                            $"Community post mail | OwnerId: {post.OwnerId}");
                    }
                }) { IsBackground = true }.Start(post);
            }
            catch (Exception e)
            {
                // Catches failures in the setup above, before the thread exists.
                InsertLoggingError(e, "MailNewPostToMembers", "");
            }
        }

        /// <summary>
        /// Builds the mail once per language and queues it in the outbox for every
        /// active member with an e-mail address.
        /// </summary>
        private void QueueNewPostMails(NewPostMail aPost)
        {
            var lClub = ConnectedUser.Clubs.FindByClubId(aPost.OwnerId);
            // With no matching club, nothing is queued and the outbox is not refreshed.
            if (lClub == null)
                return;

            // The LIKE pattern needs at least one character on each side of the '@'. Results are
            // sorted by LANG_ID.
            var members = ConnectedUser.MemberFactory.GetMembers(
                $"owner = {aPost.OwnerId} AND is_active = 1 AND email_address LIKE '%_@_%'",
                "LANG_ID", 0);
            // Cache keyed by language. For example, 300 members in two languages cause only two
            // BuildNewPostMail calls.
            var mailByLanguage = new Dictionary<string, (string Subject, string Body, int TemplateId)>();
            // Starts as null and is passed by ref to every Add call, so the same variable is
            // reused for every recipient.
            List<EmailAttachment> emailAttachments = null;
            var queued = 0;

            foreach (STMEMBERRow row in members)
            {
                if (row.RowState == DataRowState.Deleted)
                    continue;
                // A null lang_id, or one that is not two characters long, falls back to the
                // connected user's CultureId.
                var languageId = row.Islang_idNull() || row.lang_id.Length != 2
                    ? ConnectedUser.CultureId
                    : row.lang_id;
                if (!mailByLanguage.TryGetValue(languageId, out var mail))
                {
                    mail = BuildNewPostMail(aPost, lClub, languageId);
                    mailByLanguage.Add(languageId, mail);
                }

                ConnectedUser.OutboxFactory.Add(
                    mail.Subject,
                    mail.Body,
                    row.email_address,
                    ref emailAttachments,
                    ComputerName,
                    insertHeader: true,
                    memberId: row.member_id,
                    ownerId: aPost.OwnerId,
                    templateId: mail.TemplateId <= 0 ? (int?)null : mail.TemplateId);
                queued++;
            }
            // The outbox is refreshed only when at least one mail was queued.
            if (queued > 0)
                ConnectedUser.RefreshMyTorveNo("OUTBOX"); // show the queued mails right away
        }

        /// <summary>
        /// Renders the new-post mail for one language. Uses the stored community post
        /// template (subject and body) when one exists for the language; otherwise falls
        /// back to the built-in layout.
        /// </summary>
        private (string Subject, string Body, int TemplateId) BuildNewPostMail(NewPostMail aPost, Club aClub, string aLanguageId)
        {
            var lSubject = Translate("lblnewfeedmsg", aLanguageId);
            var lTemplateId = ConnectedUser.EmailTemplates.GetTemplateId("community_post_mail_id", aLanguageId, false,
                aClub.Id);
            // The template is used only when an id was found and the collection holds it;
            // otherwise the built-in layout follows.
            if (lTemplateId > 0 && ConnectedUser.EmailTemplates.Contains(lTemplateId))
            {
                var lTemplate = ConnectedUser.EmailTemplates.FindById(lTemplateId);
                var lTemplateSubject = lTemplate.GetSubjectForLanguage(aLanguageId);
                // A blank template subject keeps the translated "lblnewfeedmsg" subject.
                if (!string.IsNullOrWhiteSpace(lTemplateSubject))
                    lSubject = lTemplateSubject;

                var lBody = lTemplate.GetMessageForLanguage(aLanguageId) ?? string.Empty;
                if (lBody.Contains(PostToken))
                    lBody = lBody.Replace("@[COMMUNITYPOST]@", aPost.PostHtml).Replace(PostToken, aPost.PostHtml);
                else
                    lBody += aPost.PostHtml;
                return (lSubject, lBody, lTemplateId);
            }

            // Built-in layout: posted-by line, the post and a View message button.
            var lFallbackBody =
                  "<p>" + Translate("lblpostedmessage", aLanguageId, WebUtility.HtmlEncode(aPost.CreatedBy)) + "</p>"
                + aPost.PostHtml
                + "<p><a href=\"[COMMUNITYURL]\" style=\"display:inline-block;padding:10px 18px;border-radius:4px;background-color:#005bd3;color:#ffffff;text-decoration:none;font-weight:bold\">" + Translate("lblviewmessage", aLanguageId) + "</a></p>"
                + aClub.HtmlEmailFooter;
            // A TemplateId of 0 tells QueueNewPostMails to store no template id.
            return (lSubject, lFallbackBody, 0);
        }

        /// <summary>
        /// Escapes the plain-text post, keeps line breaks and styles an attached image.
        /// Expects plain values only, so it stays safe off the calling thread.
        /// </summary>
        private static string PostAsHtml(string aMessage, string aLinkUrl)
        {
            // The text is encoded before the break tags are added, so the tags themselves are not
            // escaped. "\r\n" is replaced first, so "a\r\nb" gives "<p>a<br />b</p>" with one
            // break, not two.
            var lPostHtml = "<p>" + WebUtility.HtmlEncode(aMessage ?? string.Empty)
                .Replace("\r\n", "<br />").Replace("\n", "<br />").Replace("\r", "<br />") + "</p>";

            var lExtension = string.IsNullOrEmpty(aLinkUrl) ? string.Empty : System.IO.Path.GetExtension(aLinkUrl);
            // The extension is upper-cased before lookup, so "photo.png" matches ".PNG". Any other
            // link adds nothing.
            if (!string.IsNullOrEmpty(lExtension) && ImageExtensions.Contains(lExtension.ToUpperInvariant()))
                lPostHtml += "<p><img src=\"" + WebUtility.HtmlEncode(aLinkUrl) + "\" style=\"max-width:100%;height:auto\" /></p>";
            return lPostHtml;
        }

        /// <summary>
        /// Upper-case extensions with the leading dot, matching what PostAsHtml builds from
        /// Path.GetExtension.
        /// </summary>
        private static readonly string[] ImageExtensions = { ".JPG", ".JPEG", ".BMP", ".GIF", ".PNG", ".AVIF", ".WEBP", ".SVG" };

        /// <summary>
        /// Everything the queue thread needs, resolved into plain values on the calling one.
        /// </summary>
        private sealed class NewPostMail
        {
            public int OwnerId { get; set; }
            public string CreatedBy { get; set; }
            /// <summary>
            /// Already HTML, produced by PostAsHtml on the calling thread.
            /// </summary>
            public string PostHtml { get; set; }
        }
        #endregion
     }
}
