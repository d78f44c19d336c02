/*
 * Keeps a host view model's bounds and its ElementDocument in step through ScaleElementCommand. A
 * bounds change made here creates and runs an Element_Scale command, and a scale command from
 * elsewhere is applied back to the bounds. IsUpdating is raised around programmatic changes so
 * they do not spawn new commands.
 */
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas.Commands;
using Prism.Runtime.AES.Commands;
using Prism.Dravovex.ViewModels;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES;

namespace LanveRel.InformationSharing.Widgets.ViewModels
{
    public class vmElementHost : vmRoot
    {
        public vmElementHost(): base()
        {
            
        }
        private ElementDocument _document;
        public ElementDocument Document
        {
            get { return _document; }
            set
            {
                // Rejects null. Only when Top, Left, Width and Height are all NaN is size, then
                // location, copied from the document; a host already placed keeps its bounds.
                PrismNullArgumentException.VerifyNotNull(value, "Document");

                _document = value;
                if (double.IsNaN(Top) && double.IsNaN(Left) && double.IsNaN(Width) && double.IsNaN(Height))
                {
                    base.IsUpdating = true;
                    this.ResizeTo(_document.Size);
                    this.MoveTo(_document.Location);
                    base.IsUpdating = false;
                }
            }
        }

        public override void HandleCommandAfterExecution(ICommand command, CommandEventArgs e)
        {
            base.HandleCommandAfterExecution(command, e);

            // Commands this host issued itself are skipped, since its bounds already match.
            if (command.Source == this) return;

            if (command is ScaleElementCommand)
            {
                var cmd = command as ScaleElementCommand;
                // Records the current bounds as the previous values on the command before applying
                // the new ones.
                cmd.PrevLocationWpf = Location;
                cmd.PrevSizeWpf = Size;
                base.IsUpdating = true;
                this.Bounds = new System.Windows.Rect(cmd.NewLocationWpf, cmd.NewSizeWpf);
                base.IsUpdating = false;
            }
        }

        protected override void OnBoundsChanged()
        {
            base.OnBoundsChanged();

            // Returns while another change is being applied, and while no document is attached.
            if (IsUpdating)
                return;

            if (Document == null)
                return;

            var cmd = Document.CreateContextCommand("Element_Scale") as ScaleElementCommand;
            cmd.NewSizeWpf = this.Size;
            cmd.NewLocationWpf = this.Location;
            // Marking the source lets HandleCommandAfterExecution recognise and ignore this echo.
            cmd.Source = this;
            cmd.Execute();
        }
    }
}
