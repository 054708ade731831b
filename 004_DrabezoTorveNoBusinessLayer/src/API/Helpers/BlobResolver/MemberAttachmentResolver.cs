/*
 * Returns a member attachment's bytes with a MIME type taken from its file name's extension,
 * reading the id from pairs[0]. Null or empty pairs give null; a non-numeric id throws from
 * int.Parse before the try and is not logged.
 */
namespace  Drabezo.TorveNo.BusinessLayer.API.Helpers.BlobResolver
{
    using System;
    using System.IO;

  public class MemberAttachmentResolver : IBlobResolver
  {
      public byte[] Resolve(ConnectedUser _connectUser, string[] pairs, out string contentType)
      {
          contentType = "";
          if (pairs == null) return null;
          if (pairs.Length < 1) return null;

          var idStr = pairs[0];
          var id = int.Parse(idStr);
          try
          {
              var member = new MemberAttachment(_connectUser, id);

              if (member.Attachment != null)
              {
	              contentType = ClubUtilities.GetMimeType(Path.GetExtension(member.Filename));
							  
						  return member.Attachment;
              }
              // A missing attachment is raised, logged with its stack trace and rethrown, not
              // returned as null.
              throw new Exception("Attachment can't be null.");
          }
          catch (Exception e)
          {
              _connectUser.InsertLoggingError(e.Message, "Api.Helpers.BlobResolver.MemberAttachmentResolver", false);
              _connectUser.InsertLoggingError(e.StackTrace, "Api.Helpers.BlobResolver.MemberAttachmentResolver", false);    
              throw;
          }
      }
    }
}
