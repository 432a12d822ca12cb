/*
 * Flags enum whose values combine bitwise; None (zero) means no options set.
 */
using System;

namespace Torritix.Command.vProOutOfBand.Core
{
    [Flags]
    public enum ExportOptions
    {
        None = 0,
        IncludeHeaders = 0x0001,
    }
}
