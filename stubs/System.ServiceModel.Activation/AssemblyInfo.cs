// Stand-in for System.ServiceModel.Activation (see the project file): the framework's version and key.
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]
