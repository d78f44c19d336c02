/*
 * Runs as a registered message that opens a new environment window and can also start a new cloud
 * in it. ExecutionBody creates the environment through the application's command, stores it in
 * NewEnvironment, brings its window to the front, and then runs the environment's new-cloud
 * command only when the LoadNewCloud parameter is true.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

namespace LanveRel.Abacus.UI
{
    [MessageParameter(NewCloudEnvironmentMessage.LoadEmptyCloudParameterName, typeof(bool), false)]
    [CommandSettings(NewCloudEnvironmentMessage.Key)]
    public class NewCloudEnvironmentMessage : Prism.Runtime.AES.Commands.Message
    {
        public const string LoadEmptyCloudParameterName = "LoadNewCloud";
        public const string Key = "AbacusManager_NewEnvironment";

        public NewCloudEnvironmentMessage(Messenger messenger)
            : base(messenger)
        {
        }

        public NewCloudEnvironmentMessage()
        {
        }

        public AbacusEnvironment NewEnvironment { get; private set; }

        public override void ExecutionBody()
        {
            // The cast assumes the application's create-environment command returns an
            // RenneTiaManagerEnvironment; any other result throws here.
            var newEnv = (RenneTiaManagerEnvironment)RenneTiaManagerApplication.ECMApplication.CreateNewEnvironmentCommand.Execute(null);

            var value = GetValue(LoadEmptyCloudParameterName);

            NewEnvironment = newEnv;
            NewEnvironment.ApplicationWindow.Activate();

            // An absent parameter counts as false, which matches the default declared in the
            // attribute.
            if (value != null && (bool)value)
            {
                newEnv.CreateNewCloudCommand.Execute(null);
            }
        }
    }
}
