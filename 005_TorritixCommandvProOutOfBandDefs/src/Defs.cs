using System;
using Torritix.Command.vProOutOfBand.Defs.Battery;

//---------------------------  GENERIC DEFINITIONS  --------------------------//

namespace Torritix.Command.vProOutOfBand.Defs
{
	/// <summary>
	/// Enum represeting report type
	/// </summary>
	public enum ReportType
	{
		/// <summary>
		/// Intel AMT Setup Report
		/// </summary>
		IntelManageability=1,

		/// <summary>
		/// Provisioning Report
		/// </summary>
		Provisioning,

		/// <summary>
		/// Battery health report
		/// </summary>
		BattHealth,

		/// <summary>
		/// Hardware inventory report
		/// </summary>
		HardwareInventory
	}
}

namespace Torritix.Command.vProOutOfBand.Defs
{
	//----------------------------  ENUMERATIONS  ---------------------------//

	/// <summary>
	/// Enum representing the Intel manageability report item - user consent
	/// </summary>
	public enum UserConsent
	{
		/// <summary>
		/// No valid user consent value
		/// </summary>
		None=0,

		/// <summary>
		/// KVM redirection consent is required
		/// </summary>
		KVM,

		/// <summary>
		/// KVM and redirection(SOL/IDE-R) consent is required for all redirections
		/// </summary>
		All
	}

	/// <summary>
	/// Enum representing the Intel manageability report item - management type
	/// </summary>
	public enum ManagementType
	{
		/// <summary>
		/// Unknown management type
		/// </summary>
		Unknown= 0,

		/// <summary>
		/// Intel standard
		/// </summary>
		Standard,

		/// <summary>
		/// Intel Active Management Technology
		/// </summary>
		AMT
	}

	/// <summary>
	/// Enum representing the machine type in the report
	/// </summary>
	public enum MachineType
	{
		/// <summary>
		/// Unknown machine type
		/// </summary>
		Unknown = 0,
		
		/// <summary>
		/// Machine type is desktop
		/// </summary>
		Desktop,
		
		/// <summary>
		/// Machine type is workstation
		/// </summary>
		Workstation,

		/// <summary>
		/// Machine type is notebook
		/// </summary>
		Notebook,

		/// <summary>
		/// Machine type is tower
		/// </summary>
		Tower
    }

	
	/// <summary>
	/// Enum representing the head-end provisioning mode of a managed machine
	/// </summary>
	public enum ProvisioningMode
	{
		/// <summary>
		/// Unknown provisioning mode
		/// </summary>
		Unknown=0,

		/// <summary>
		/// Manual/Small Business
		/// </summary>
		Manual,

		/// <summary>
		/// Pre-shared Key
		/// </summary>
		PSK,

		/// <summary>
		/// Public Key
		/// </summary>
		PKI,

		/// <summary>
		/// Host Based
		/// </summary>
		HostBased,

		/// <summary>
		/// Under the administrator's control. It is the client's responsibility to provision the machines in admin control mode
		/// </summary>
		Admin
	}

	/// <summary>
	/// Enum representing the head-end provisioning report item - zttp supported hash algorithm
	/// </summary>
	public enum HashAlgorithmType
	{
		/// <summary>
		/// Unknown hash algorithm
		/// </summary>
		Unknown,

		/// <summary>
		/// SHA1
		/// </summary>
		SHA1,

		/// <summary>
		/// SHA256
		/// </summary>
		SHA256,

		/// <summary>
		/// SHA384
		/// </summary>
		SHA384
	}

	/// <summary>
	/// Enum representing the CPU type
	/// </summary>
	public enum CpuType
	{
		/// <summary>
		/// Other 
		/// </summary>
		Other = 1,
		/// <summary>
		/// The numbering is explicit and has gaps, such as 22 and 23, and 44 to 47. A value read
		/// from a device that falls in a gap casts to an undefined CpuType, which prints as its
		/// number.
		/// </summary>
		Unknown,				// 2
		x8086,					// 3
		x80286,					// 4
		x80386,					// 5
		x80486,					// 6
		x8087,					// 7
		x80287,					// 8
		x80387,					// 9
		x80487,					//10
		Pentium,				//11
		PentiumPro,				//12
		Pentium2,				//13
		PentiumMmx,				//14
		Celeron,				//15
		Pentium2Xeon,			//16
		Pentium3,				//17
		M1Family,				//18
		M2Family,				//19
		CeleronM,				//20
		Pentium4Ht,				//21
		/// <summary>
		/// Explicit assignments restart the count, so each following member is one more than the
		/// value above it. Inserting a member shifts the values of every member after it up to the
		/// next explicit assignment.
		/// </summary>
		K5Family=24,				//24
		K6Family,				//25
		K6_2,					//26
		K6_3,					//27
		AthlonFamily,			//28
		Duron,					//29
		Amd2900Family,			//30
		K6_2Plus,				//31
		PowerPcFamily,			//32
		PowerPc601,				//33
		PowerPc603,				//34
		PowerPc603Plus,			//35
		PowerPc604,				//36
		PowerPc620,				//37
		PowerPcX704,			//38
		PowerPc750,				//39
		CoreDuo,				//40
		CoreDuoM,				//41
		CoreSoloM,				//42
		Atom,					//43
		/// <summary>
		/// This explicit value jumps the numbering forward to 48, leaving 44 to 47 unused.
		/// </summary>
		AlphaFamily=48,			//48
		Alpha21064,				//49
		Alpha21066,				//50
		Alpha21164,				//51
		Alpha21164Pc,			//52
		Alpha21164a,			//53
		Alpha21264,				//54
		Alpha21364,				//55
		Turion2UltraM,			//56
		Turion2DualM,			//57
		Athlon2DualM,			//58
		Opteron6100,			//59
		Opteron4100,			//60
		MipsFamily=64,			//64
		MipsR4000,				//65
		MipsR4200,				//66
		MipsR4400,				//67
		MipsR4600,				//68
		MipsR10000,				//69
		SparkFamily=80,			//80
		SuperSPARC,				//81
		MicroSPARC2,			//82
		MicroSPARC2ep,			//83
		UltraSPARC,				//84
		UltraSPARC2,			//85
		UltraSPARC2i,			//86
		UltraSPARC3,			//87
		UltraSPARC3i,			//88	
		/// <summary>
		/// From here the values restart at 96, so the member names no longer follow numeric order.
		/// x68040 is 96 while x68000 is 98.
		/// </summary>
		x68040=96,				//96
		x68xxxFamily,			//97
		x68000,					//98
		x68010,					//99
		x68020,					//100
		x68030,					//101
		HobbitFamily=112,		//112
		TM5000Family=120,		//120
		TM3000Family,			//121
		TM8000Family,			//122
		Weitek=128,				//128
		/// <summary>
		/// The jump to 130 leaves 129 unused, directly after Weitek at 128.
		/// </summary>
		Itanium=130,			//130
		Athlon64Family,			//131
		OpteronFamily,			//132
		SempronFamily,			//133
		Turion64,				//134
		OpteronDualCoreFamily,	//135
		Athlon64X2DualCoreFamily,	//136
		Turion64X2M,			//137
		OpteronQuadCoreFamily,	//138
		Gen3OpteronFamily,		//139
		PhenomFxFamily,			//140
		PhenomX4Family,			//141
		/// <summary>
		/// The extra space before the comma has no effect. The value is still 142.
		/// </summary>
		PhenomX2Family ,		//142
		AthlonX2Family,			//143
		PaRiscFamily,			//144
		PaRisc8500,				//145
		PaRisc8000,				//146
		PaRisc7300LC,			//147
		PaRisc7200,				//148
		PaRisc7100LC,			//149
		PaRisc7100,				//150
		V30Family=160,			//160
		Xeon3200,				//161
		Xeon3000,				//162
		Xeon5300,				//163
		Xeon5100,				//164
		Xeon5000,				//165
		XeonLV,					//166
		XeonULV,				//167
		Xeon7100,				//168
		Xeon5400,				//169
		XeonQuadCore,			//170
		Xeon5200,				//171
		Xeon7200,				//172
		Xeon7300,				//173
		Xeon7400,				//174
		Xeon7400MultiCore,		//175
		Pentium3Xeon,			//176
		Pentium3Speedstep,		//177
		Pentium4,				//178
		Xeon,					//179
		AS400,					//180
		XeonMP,					//181
		AthlonXpFamily,			//182
		AthlonMpFamily,			//183
		Itanium2,				//184
		PentiumM,				//185
		CeleronD,				//186
		PentiumD,				//187
		PentiumExtreme,			//188
		CoreSolo,				//189
		K7,						//190
		Core2Duo,				//191
		Core2Solo,				//192
		Core2Extreme,			//193
		Core2Quad,				//194
		Core2ExtremeM,			//195
		Core2DuoM,				//196
		Core2SoloM,				//197
		Corei7,					//198
		CeleronDualCore,		//199
		S390zSeriesFamily,		//200
		Esa390G4,				//201
		Esa390G5,				//202
		Esa390G6,				//203
		zArchBase,				//204
		Corei5,					//205
		Corei3,					//206
		ViaC7MFamily=210,		//210
		ViaC7DFamily,			//211
		ViaC7Family,			//212
		ViaEdenFamily,			//213
		XeonMultiCore,			//214
		XeonDualCore3xxx,		//215
		XeonQuadCore3xxx,		//216
		ViaNanoFamily,			//217
		XeonDualCore5xxx,		//218
		XeonQuadCore5xxx,		//219
		/// <summary>
		/// Setting 221 explicitly leaves 220 unused after XeonQuadCore5xxx at 219.
		/// </summary>
		XeonDualCore7xxx=221,	//221
		XeonQuadCore7xxx,		//222
		XeonMultiCore7xxx,		//223
		XeonMultiCore3400,		//224
		OpteronEmbedded=230,	//230
		PhenomTriCoreFamily,	//231
		TurionUltraDualCoreMFamily,	//232
		TurionDualCoreMFamily,	//233
		AthlonDualCoreFamily,	//234
		SempronSiFamily,		//235
		Phenom2Family,			//236
		Athlon2Family,			//237
		OpteronSixCoreFamily,	//238
		SempronMFamily,			//239
		i860=250,				//250
		i960,					//251
		SH3=260,				//260
		SH4,					//261
		Arm=280,				//280
		StrongArm,				//281
		Sixx86=300,				//300
		MediaGX,				//301
		Mii,					//302
		WinChip=320,			//320
		DSP=350,				//350
		/// <summary>
		/// This is the highest value in the enum. It still fits the default int underlying type, so
		/// values parsed from larger sources need no wider type.
		/// </summary>
		VideoProcessor=500		//500
	}

	/// <summary>
	/// Enum representing the network link technology
	/// </summary>
	public enum NetworkLinkTech
	{
		/// <summary>
		/// Unknown
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// Other
		/// </summary>
		Other,

		/// <summary>
		/// Ethernet
		/// </summary>
		Ethernet,

		/// <summary>
		/// IB
		/// </summary>
		IB,

		/// <summary>
		/// FC
		/// </summary>
		FC,

		/// <summary>
		/// FDDI
		/// </summary>
		FDDI,

		/// <summary>
		/// ATM
		/// </summary>
		ATM,

		/// <summary>
		/// TokenRing
		/// </summary>
		TokenRing,

		/// <summary>
		/// FrameRelay
		/// </summary>
		FrameRelay,

		/// <summary>
		/// Infrared
		/// </summary>
		Infrared,

		/// <summary>
		/// Bluetooth
		/// </summary>
		Bluetooth,

		/// <summary>
		/// Wifi
		/// </summary>
		Wifi
	}

	/// <summary>
	/// Enum representing the memory type
	/// </summary>
	public enum MemoryType
	{
		/// <summary>
		/// Unknown
		/// </summary>
		Unknown=0,

		/// <summary>
		/// Other
		/// </summary>
		Other=1,
		
		/// <summary>
		/// DRAM
		/// </summary>
		DRAM,
		
		/// <summary>
		/// SyncDRAM
		/// </summary>
		SyncDRAM,
		
		/// <summary>
		/// CacheDRAM
		/// </summary>
		CacheDRAM,
		
		/// <summary>
		/// EDO
		/// </summary>
		EDO,
		
		/// <summary>
		/// EDRAM
		/// </summary>
		EDRAM,
		
		/// <summary>
		/// VRAM
		/// </summary>
		VRAM,
		
		/// <summary>
		/// SRAM
		/// </summary>
		SRAM,
		
		/// <summary>
		/// RAM
		/// </summary>
		RAM,
		
		/// <summary>
		/// ROM
		/// </summary>
		ROM,
		
		/// <summary>
		/// Flash
		/// </summary>
		Flash,
		
		/// <summary>
		/// EEPROM
		/// </summary>
		EEPROM,
		
		/// <summary>
		/// FEPROM
		/// </summary>
		FEPROM,
		
		/// <summary>
		/// EPROM
		/// </summary>
		EPROM,
		
		/// <summary>
		/// CDRAM
		/// </summary>
		CDRAM,
		
		/// <summary>
		/// ThreeDRAM
		/// </summary>
		ThreeDRAM,
		
		/// <summary>
		/// SDRAM
		/// </summary>
		SDRAM,
		
		/// <summary>
		/// SGRAM
		/// </summary>
		SGRAM,
		
		/// <summary>
		/// RDRAM
		/// </summary>
		RDRAM,
		
		/// <summary>
		/// DDR
		/// </summary>
		DDR,
		
		/// <summary>
		/// DDR2
		/// </summary>
		DDR2,
		
		/// <summary>
		/// BRAM
		/// </summary>
		BRAM,
		
		/// <summary>
		/// FBDIMM
		/// </summary>
		FBDIMM,
		
		/// <summary>
		/// DDR3
		/// </summary>
		DDR3,
		
		/// <summary>
		/// FBD2
		/// </summary>
		FBD2
	}

}

namespace Torritix.Command.vProOutOfBand.Defs.Battery
{
	/// <summary>
	/// Enum representing the battery report item - battery status
	/// </summary>
	public enum BatteryStatus
	{
		/// <summary>
		/// Other
		/// </summary>
		Other=1,

		/// <summary>
		/// Unknown
		/// </summary>
		Unknown,

		/// <summary>
		/// Fully charged
		/// </summary>
		FullyCharged,

		/// <summary>
		/// Low
		/// </summary>
		Low,

		/// <summary>
		/// Critical
		/// </summary>
		Critical,

		/// <summary>
		/// Charging
		/// </summary>
		Charging,

		/// <summary>
		/// Charging and high
		/// </summary>
		ChargingAndHigh,

		/// <summary>
		/// Charging and low
		/// </summary>
		ChargingAndLow,

		/// <summary>
		/// Charging and critical
		/// </summary>
		ChargingAndCritical,

		/// <summary>
		/// Undefined
		/// </summary>
		Undefined,

		/// <summary>
		/// Partially Charged
		/// </summary>
		PartiallyCharged
	}

	/// <summary>
	/// Enum representing the battery report item - charging status
	/// </summary>
	public enum ChargingStatus
	{
		/// <summary>
		///  Unknown
		/// </summary>
		Unknown = 0,

		/// <summary>
		///  Charging
		/// </summary>
		Charging = 2,

		/// <summary>
		///  Discharging
		/// </summary>
		Discharging,

		/// <summary>
		///  Idle
		/// </summary>
		Idle
	}

	/// <summary>
	/// Enum representing the battery report item - chemistry
	/// </summary>
	public enum Chemistry
	{
		/// <summary>
		/// Other
		/// </summary>
		Other=1,

		/// <summary>
		/// Unknown
		/// </summary>
		Unknown,

		/// <summary>
		/// Lead acid
		/// </summary>
		LeadAcid,

		/// <summary>
		/// Nickel cadmium
		/// </summary>
		NickelCadmium,

		/// <summary>
		/// Nickel metal hydride
		/// </summary>
		NickelMetalHydride,

		/// <summary>
		/// Lithium ion
		/// </summary>
		LithiumIon,

		/// <summary>
		/// Zinc air
		/// </summary>
		ZincAir,

		/// <summary>
		/// Lithium polymer
		/// </summary>
		LithiumPolymer
	}

	/// <summary>
	/// Enum representing the battery report item - enabled state
	/// </summary>
	public enum EnabledState
	{
		/// <summary>
		/// Unknown
		/// </summary>
		Unknown  = 0,

		/// <summary>
		/// Other
		/// </summary>
		Other  = 1,

		/// <summary>
		/// Enabled
		/// </summary>
		Enabled  = 2,

		/// <summary>
		/// Disabled
		/// </summary>
		Disabled  = 3,

		/// <summary>
		/// Shutting down
		/// </summary>
		ShuttingDown  = 4,

		/// <summary>
		/// Not applicable
		/// </summary>
		NotApplicable  = 5,

		/// <summary>
		/// Enabled but offline
		/// </summary>
		EnabledButOffline  = 6,

		/// <summary>
		/// In test
		/// </summary>
		InTest  = 7,

		/// <summary>
		/// Deferred
		/// </summary>
		Deferred  = 8,

		/// <summary>
		/// Quiesce
		/// </summary>
		Quiesce  = 9,
		
		/// <summary>
		/// Starting
		/// </summary>
		Starting  = 10,
	}

	/// <summary>
	/// Enum representing the battery report item - health state
	/// </summary>
	public enum HealthState
	{
		/// <summary>
		/// Unknown
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// OK
		/// </summary>
		OK = 5,

		/// <summary>
		/// Degraded warning
		/// </summary>
		DegradedWarning = 10,

		/// <summary>
		/// Minor failure
		/// </summary>
		MinorFailure = 15,

		/// <summary>
		/// Major failure
		/// </summary>
		MajorFailure = 20,

		/// <summary>
		/// Critical failure
		/// </summary>
		CriticalFailure = 25,

		/// <summary>
		/// Non-recoverable error
		/// </summary>
		NonRecoverableError = 30
	}

	/// <summary>
	/// Enum representing the battery report item - operational status
	/// </summary>
	public enum OperationalStatus
	{
		/// <summary>
		/// Unknown
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// Other
		/// </summary>
		Other = 1,

		/// <summary>
		/// OK
		/// </summary>
		OK = 2,

		/// <summary>
		/// Degraded
		/// </summary>
		Degraded = 3,

		/// <summary>
		/// Stressed
		/// </summary>
		Stressed = 4,

		/// <summary>
		/// Predictive failure
		/// </summary>
		PredictiveFailure = 5,

		/// <summary>
		/// Error
		/// </summary>
		Error = 6,

		/// <summary>
		/// Non-recoverable error
		/// </summary>
		NonRecoverableError = 7,

		/// <summary>
		/// Starting
		/// </summary>
		Starting = 8,

		/// <summary>
		/// Stopping
		/// </summary>
		Stopping = 9,

		/// <summary>
		/// Stopped
		/// </summary>
		Stopped = 10,

		/// <summary>
		/// In service
		/// </summary>
		InService = 11,

		/// <summary>
		/// No contact
		/// </summary>
		NoContact = 12,

		/// <summary>
		/// Lost communication
		/// </summary>
		LostCommunication = 13,

		/// <summary>
		/// Aborted
		/// </summary>
		Aborted = 14,

		/// <summary>
		/// Dormant
		/// </summary>
		Dormant = 15,

		/// <summary>
		/// Supporting entity in error
		/// </summary>
		SupportingEntityInError = 16,

		/// <summary>
		/// Completed
		/// </summary>
		Completed = 17,

		/// <summary>
		/// Power mode
		/// </summary>
		PowerMode = 18
	}

	/// <summary>
	/// Enum representing the battery report item - requested state
	/// </summary>
	public enum RequestedState
	{
		/// <summary>
		/// Unknown
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// Enabled
		/// </summary>
		Enabled = 2,

		/// <summary>
		/// Disabled
		/// </summary>
		Disabled = 3,

		/// <summary>
		/// Shut down
		/// </summary>
		ShutDown = 4,

		/// <summary>
		/// No change
		/// </summary>
		NoChange = 5,

		/// <summary>
		/// Offline
		/// </summary>
		Offline = 6,

		/// <summary>
		/// Test
		/// </summary>
		Test = 7,

		/// <summary>
		/// Deferred
		/// </summary>
		Deferred = 8,

		/// <summary>
		/// Quiesce
		/// </summary>
		Quiesce = 9,

		/// <summary>
		/// Reboot
		/// </summary>
		Reboot = 10,

		/// <summary>
		/// Reset
		/// </summary>
		Reset = 11,

		/// <summary>
		/// Not applicable
		/// </summary>
		NotApplicable = 12
	}
}
