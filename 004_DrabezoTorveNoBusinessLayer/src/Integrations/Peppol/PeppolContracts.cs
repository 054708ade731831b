/*
 * Plain data holders for the Peppol e-invoicing integration: every member is a settable property,
 * and the only logic is in the constructors, which copy their arguments into those properties.
 * Nothing here validates or converts the values.
 */
using Ibanity.Apis.Client.Products.eInvoicing.Models;
using System;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Peppol
{
  public class HttpAPIResponseDT
  {
    public AppStatusCode StatusCode { get; set; }
    /// <summary>
    /// Typed as object, so any payload fits here and readers must cast it to the type the producer
    /// stored.
    /// </summary>
    public object ResponseMessage { get; set; }
    public int AppMsg { get; set; }
  }

  public class PeppolCountryInfo
  {
    public string CountryName { get; set; }
    public string SchemeId { get; set; }
    public string IcdCode { get; set; }

    public PeppolCountryInfo(string countryName, string schemeId, string icdCode)
    {
      CountryName = countryName;
      SchemeId = schemeId;
      IcdCode = icdCode;
    }
  }



  public class PeppolInvoiceRequest
  {
    public Guid Id { get; set; }
    public string UBLData { get; set; }
    public string InvoiceId { get; set; }
    public int InvoiceType { get; set; }
  }

  public class PeppolSupplierRequest
  {
    public Guid Id { get; set; }
    public Supplier Model { get; set; }
    public string InvoiceId { get; set; }
    public int InvoiceType { get; set; }
  }

  public class ValidationMessage
  {
    public string Severity { get; set; }
    public string Message { get; set; }

    public ValidationMessage(string severity, string message)
    {
      Severity = severity;
      Message = message;
    }
  }

  /// <summary>
  /// Lookup of a customer in the Peppol directory by its participant reference.
  /// </summary>
  public class PeppolCustomerSearch
  {
    public string CustomerReference { get; set; }
  }

  /// <summary>
  /// State of a sent Peppol document as the e-invoicing service reports it.
  /// </summary>
  public class PeppolInvoice
  {
    public Guid Id { get; set; }
    public string Status { get; set; }
    /// <summary>
    /// Also typed as object; the shape of the error data is decided by whoever fills it.
    /// </summary>
    public object Errors { get; set; }
  }
}
