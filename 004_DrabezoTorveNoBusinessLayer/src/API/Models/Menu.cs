/*
 * Value types describing app menu entries. MenuModelApp is a flat entry that points to its parent
 * through ParentId. GetMenuModelApp is a richer entry with separate menu and dashboard images and
 * icons, a position and a toolbar position, and flags for login and employee menu items.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public struct MenuModelApp
    {
        public int Id { get; set; }
        public Apps.AppType AppType { get; set; }
        public int ParentId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public bool Favorite { get; set; }
    }

    public struct GetMenuModelApp
    {
        public string MenuImageUrl { get; set; }
        public int Id { get; set; }
        public Apps.AppType AppType { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string DashboardImageUrl { get; set; }
        public bool Favorite { get; set; }
        public int Position { get; set; }
        public bool LoginNeeded { get; set; }
        public bool EmployeeMenuItem { get; set; }
        public ImageInfo DashboardIcon { get; set; }
        public ImageInfo MenuIcon { get; set; }
        public int ToolbarPosition { get; set; }
    }
}
