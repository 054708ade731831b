/*
 * Holds an Id and Name pair; ToString returns Name, and Active starts true unless set otherwise.
 */
namespace TorveNo {
    /// <summary>
    /// Eenvoudig ID + naam record.
    /// </summary>
    public sealed class PosArticlePick {
        public int Id { get; set; }
        public string Name { get; set; }
        public override string ToString() {
            return Name;
        }
        public bool Active { get; set; } = true;
    }
}
