/*
 * An entity that also exposes its image as an object, raw bytes and a hash.
 */
using System.Drawing;

namespace Drabezo.TorveNo.BusinessLayer
{
	public interface IImageEntity : IEntity
	{
		string ImageHash { get; }

		Image Image { get; set; }

		bool HasImage { get; }

		byte[] ImageRaw { get; }
	}
}
