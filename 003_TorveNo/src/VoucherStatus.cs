namespace TorveNo
{
    // The state of a voucher.
    public enum VoucherStatus { Valid, Used, Expired }
}
