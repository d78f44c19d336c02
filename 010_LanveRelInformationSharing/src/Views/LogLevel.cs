/*
 * Log entry severity: informational (0) or exception (1).
 */
using System;

namespace LanveRel.InformationSharing.Views
{
    public enum LogLevel
    {
        Information = 0,
        Exception = 1
    }
}
