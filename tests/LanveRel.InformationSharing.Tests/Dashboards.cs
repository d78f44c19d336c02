using System;
using System.IO;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Tests
{
    // Steps the dashboard jobs share, each taken through the program's own classes.
    static class Dashboards
    {
        // The author window's environment, as the desktop program makes it.
        public static Environment NewEnvironment(SharingApp app)
        {
            return app.CreateEnvironment(PrismEnvironmentType.Author);
        }

        // File > New: a dashboard with its first sheet.
        public static PrismDocument New(Environment env)
        {
            var command = NewPrismDocumentCommand.GetCommand(env);
            SharingApp.Execute(command);
            return command.CreatedDocument;
        }

        // The dashboard keeps Windows paths (Mono maps them with MONO_IOMAP=all, as build.sh sets).
        public static string TempFile(string extension)
        {
            return (Path.GetTempPath() + Guid.NewGuid().ToString("N") + extension).Replace('/', '\\');
        }

        // Adds a widget of the registered kind to the sheet, as the widgets gallery does.
        public static T AddWidget<T>(SheetDocument sheet, int appearance) where T : ElementDocument
        {
            var command = (AddElementCommand)sheet.CreateContextCommand(AddElementCommand.Key);
            SharingApp.Execute(command, () => command.Execute(HierarchyFactory.GetManifest(typeof(T)), appearance));
            return (T)command.NewDocument;
        }

        // File > Save under the given name (the name the Save As dialog would give).
        public static void Save(PrismDocument document, string fileName)
        {
            document.SetFileName(fileName, false);
            SharingApp.Execute(document.CreateContextCommand(SavePrismDocumentCommand.Key));
        }

        // File > Open: the document the open command reads, or null when it read none.
        public static PrismDocument Open(Environment env, string fileName)
        {
            var command = OpenPrismDocumentCommand.GetCommand(env);
            command.Uri = new Uri(fileName.Replace('\\', '/'));
            SharingApp.Execute(command);
            return command.OpenedDocument;
        }

        public static void Delete(string fileName)
        {
            File.Delete(fileName.Replace('\\', '/'));
        }
    }
}
