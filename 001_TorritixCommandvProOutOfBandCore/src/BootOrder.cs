/*
 * Declares a BootOrder class whose only member is a parameterless constructor.
 */
namespace Torritix.Command.vProOutOfBand.Core
{
    class BootOrder
    {
        public BootOrder()
        {
        }
    }
}
