// Namespaces that files of this part import and that hold nothing used here.
namespace Torritix.Command.vProOutOfBand.Data.Connections.Enum { }
namespace Torritix.Command.vProOutOfBand.Data.Reports.Battery { }
namespace Torritix.Command.vProOutOfBand.Data.Systems { }
namespace Torritix.Command.vProOutOfBand.Data.Tasks.BIOS { }
namespace Torritix.Command.vProOutOfBand.Data.Exceptions { }
namespace Torritix.Command.vProOutOfBand.Data.Utils.Database { }
namespace Torritix.Command.vProOutOfBand.Data.Comm.WsMan.OmciWrapper { }
namespace Torritix.Command.vProOutOfBand.Data.Settings.Modules { }
namespace Torritix.Command.vProOutOfBand.Data.Settings.Nvram { }
namespace Torritix.Command.vProOutOfBand.Utils.Json { }
namespace Torritix.Command.vProOutOfBand.Utils.SecurityUtils { }
namespace Utils.WS_Helpers { }
