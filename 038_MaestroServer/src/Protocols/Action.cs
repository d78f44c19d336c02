/*
 * Lists protocol actions; SaveState is the only member declared.
 */
using System;

namespace Maestro.Server.Protocols
{
    public enum Action
    {
        SaveState,
    }
}
