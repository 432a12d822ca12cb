/*
 * Callback signature taking a context, a notification code and two native pointers, returning
 * uint.
 */
using System;

namespace Torritix.CommandIntegrationSuite.SccmUtils.CabinetFile
{
    public delegate uint PSP_FILE_CALLBACK(uint context, uint notification, IntPtr param1, IntPtr param2);
}
