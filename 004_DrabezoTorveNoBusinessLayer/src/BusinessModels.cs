/*
 * Plain data classes for check-in, check-out, signal and client command traffic, nested in the
 * static BusinessModels class so callers write names such as BusinessModels.CheckInResultModel.
 * They hold no logic. String properties without an initializer start as null, while those set to
 * "" start empty, so alike fields can differ by default, such as Receiver on SignalModel versus
 * SignalDeviceManagerModel.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Drabezo.TorveNo.BusinessLayer
{
public static class BusinessModels
  {
      /// <summary>
      /// Internal check-in outcome: the result code, a message defaulting to empty, and whether the
      /// gate opens or the pass counts as a check-out.
      /// </summary>
      [SuppressMessage("ReSharper", "InconsistentNaming")]
      public class CheckInResultInternalModel
      {
	      public int Id { get; set; }
	      public CheckInResultType CheckInResult { get; set; }
	      public string Message { get; set; }  = "";
	      public bool OpenGate { get; set; }
	      public bool IsCheckOut { get; set; }
      }

      /// <summary>
      /// Check-in reply; CheckInResultId carries the same CheckInResultType code as the internal
      /// model, while Guid and LanguageId are kept as strings.
      /// </summary>
      [SuppressMessage("ReSharper", "InconsistentNaming")]
      public class CheckInResultModel
      {
              public string Name { get; set; }
              public string FullName { get; set; }
              public string Subscription { get; set; } = "";
              public ImageInfo Image { get; set; }
              public bool OpenGate { get; set; }
              public string CheckInMessage { get; set; }
              public int CheckInColor { get; set; }
              public string CheckInColorHex { get; set; }
              public int Id { get; set; }
              public string ImageHash { get; set; }
              public string ErrorMessage { get; set; }
              public int SequenceNo { get; set; }
              public CheckInResultType CheckInResultId { get; set; }
              public string Type { get; set; }
              public string WelcomeText { get; set; }
              public string ClubName { get; set; }
              public int CheckInPointId { get; set; }
              public string Guid { get; set; }
              public string LanguageId { get; set; }
              public string EngagementText { get; set; }
      }

      [SuppressMessage("ReSharper", "InconsistentNaming")]
      public class CheckOutResultModel
      {
              public string FullName { get; set; }
              public int Id { get; set; }
              public string Type { get; set; }
      }

      /// <summary>
      /// Id and OwnerId are nullable, so null means no value rather than zero.
      /// </summary>
      [SuppressMessage("ReSharper", "InconsistentNaming")]
      public class SignalModel
      {
              public string Receiver { get; set; } = "";
              public string Type { get; set; }
              public int? Id { get; set; }
              public int? OwnerId { get; set; }
              public string From { get; set; }
              public string Data { get; set; }
      }

      [SuppressMessage("ReSharper", "InconsistentNaming")]
      public class ClientCommandModel
      {
              public string Receiver { get; set; } = "";
              public string Type { get; set; }
              public string Data { get; set; } = "";
              public string From { get; set; } = "";
              public string Kind { get; set; } = "";
              /// <summary>
              /// Defaults to 30 when a command model is created without a value.
              /// </summary>
              public int TimeoutSeconds { get; set; } = 30;
      }

      [SuppressMessage("ReSharper", "InconsistentNaming")]
      public class ClientCommandResult
      {
              /// <summary>
              /// Success and ClientConnected are separate flags, so a result can report a connected
              /// client yet fail.
              /// </summary>
              public bool Success { get; set; }
              public bool ClientConnected { get; set; }
              public string Message { get; set; } = "";
      }

      [SuppressMessage("ReSharper", "InconsistentNaming")]
      public class ConnectedClientModel
      {
              public string Client { get; set; }
              public int OwnerId { get; set; }
              public DateTime ConnectedOn { get; set; }
      }

      /// <summary>
      /// DTO for TorveNo Device Manager.
      /// </summary>
      [SuppressMessage("ReSharper", "InconsistentNaming")]
      public class SignalDeviceManagerModel
      {
              public string Receiver { get; set; }
              public string Type { get; set; }
              public string From { get; set; }
              public string Data { get; set; }
              public int? Id { get; set; }
      }
    }
}
