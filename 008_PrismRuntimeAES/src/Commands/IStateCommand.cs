/*
 * Declares a command with a boolean state and per-group state objects; UpdateState stores an
 * object under a group index and GetState reads it back with the same index.
 */
using System;
using Prism.Runtime.Base.Online.Tools;

namespace Prism.Runtime.AES.Commands
{
    public interface IStateCommand : ICommand, ICloneable, IDisposable, IRestricted
    {
        void UpdateState(int groupIndex, object obj);
        object GetState(int groupIndex);
        bool State { get; set; }
    }
}
