using System.Linq;
using System.Threading.Tasks;

namespace TorveNo
{
    /// <summary>What the main window asks of the start screen when it shows it, leaves it or the tasks change.</summary>
    public partial class HomeViewModel
    {
        /// <summary>The start screen is shown again: every widget reloads.</summary>
        public Task RefreshAsync()
        {
            foreach (StartWidget lWidget in Widgets.ToList()) Reload(lWidget);
            return Task.CompletedTask;
        }

        /// <summary>The start screen is left: an edit that changed nothing ends.</summary>
        public void Leave()
        {
            if (IsEditing && !IsDirty) CancelEdit();
        }

        /// <summary>The tasks changed: the task widget reloads.</summary>
        public void RefreshTasks()
        {
            foreach (StartWidget lWidget in Widgets.Where(w => w.Id.StartsWith("tasks.")).ToList()) Reload(lWidget);
        }
    }
}
