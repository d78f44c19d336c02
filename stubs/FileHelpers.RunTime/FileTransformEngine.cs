// Stand-in for FileHelpers 2.x (FileHelpers.FileTransformEngine, non-generic): runs FileHelpers 3.5.1's FileTransformEngine<TSource, TDestination> for record types known at run time.
using System;
using System.Reflection;

namespace FileHelpers
{
    public sealed class FileTransformEngine
    {
        private readonly object engine;

        public FileTransformEngine(Type sourceType, Type destinationType)
        {
            engine = Activator.CreateInstance(typeof(FileTransformEngine<,>).MakeGenericType(sourceType, destinationType));
        }

        /// <summary>Transforms the records of sourceFile and writes them to destFile; returns the written records.</summary>
        public object[] TransformFile(string sourceFile, string destFile)
        {
            try
            {
                return (object[])engine.GetType().GetMethod("TransformFile", new[] { typeof(string), typeof(string) })
                    .Invoke(engine, new object[] { sourceFile, destFile });
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }
    }
}
