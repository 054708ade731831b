/*
 * Delegate type for handlers that receive a sender and a FlowManagerEventArgs.
 */
namespace RALSALIA.OPI
{
	public delegate void FlowManagerEventHandler(object sender, FlowManagerEventArgs e);
}
