/*
 * Tracks the progress of a cancellable loop over several rows for the UI. Start opens a run with a
 * fresh cancellation source, Step counts the items, and Stop requests cancellation. End closes the
 * run and returns a note only when it stopped early.
 */
using System.Threading;
using System.Windows.Input;

namespace TorveNo
{
    //De voortgang van een actie die over meer rijen loopt, met de mogelijkheid om te stoppen.
    public sealed class BulkRun : ObservableObject
    {
        private CancellationTokenSource _stop;
        private string _title;
        private int _done, _total;

        public BulkRun()
          {
            // The stop command is enabled only while a run is active and no stop has been
            // requested yet.
            StopCommand = new RelayCommand(Stop, () => IsRunning && !Stopping);
          }

        public bool IsRunning { get; private set; }
        public bool IsVisible => IsRunning;
        public bool Stopping => _stop?.IsCancellationRequested ?? false;
        public CancellationToken Token => _stop?.Token ?? CancellationToken.None;
        public int Done => _done;
        public int Total => _total;
        public string Text => string.Format("{0} {1} / {2}", _title, _done, _total) + (Stopping ? " · " + T.Or("lblStopping", "Stoppen…") : string.Empty);

        public System.Windows.Input.ICommand StopCommand { get; }

        public bool Start(string aTitle, int aTotal)
          {
            // A second Start while a run is active is refused, so the current counts and token
            // stay in place.
            if (IsRunning) return false;
            _stop = new CancellationTokenSource();
            _title = aTitle; _done = 0; _total = aTotal; IsRunning = true;
            Raise();
            return true;
        }

        public void Step()
          {
            // Done never passes Total, so extra Step calls leave the count at its maximum.
            if (_done < _total) _done++;
            Raise();
        }

        public void Stop()
          {
            if (!IsRunning || Stopping) return;
            _stop.Cancel();
            Raise();
            // Makes WPF re-check StopCommand, so its button disables right after the first click.
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }

        //Eindigt de loop. Geeft de melding voor wie gestopt heeft (null als alles af is).
        public string End()
          {
            // A run stopped after 7 of 20 gives the stopped message filled with 7 and 20. A run
            // that finished, or was never stopped, gives null.
            string note = Stopping && _done < _total ? string.Format(Drabezo.TorveNo.BusinessLayer.ClubUtilities.ResolvePlural(T.Or("msgBulkStopped", "Gestopt: {0} van {1} verwerkt."), _total), _done, _total) : null;
            _stop?.Dispose(); _stop = null;
            IsRunning = false;
            Raise();
            return note;
        }

        private void Raise()
          {
            // Text combines title, counts and stop state, so every bound name is raised together.
            foreach (string p in new[] { "IsRunning", "IsVisible", "Stopping", "Done", "Total", "Text" }) OnPropertyChanged(p);
        }
    }
}
