using System.Runtime.CompilerServices;

// The unit tests build internal view arguments (e.g. SchedulePickerViewArgs) as the commands do.
[assembly: InternalsVisibleTo("LanveRel.InformationSharing.Tests")]
