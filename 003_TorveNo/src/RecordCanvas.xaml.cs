namespace TorveNo
{
}
