/*
 * Describes one warbot: its name, whether it is in the garage, and its chassis, body, scanner and
 * left and right hand module instances. It also holds fourteen gun slots labelled by letter and a
 * list of internal module info records.
 */
using System;
using System.Collections.Generic;
using Net.Galreto.Warbots.Serialization;

namespace Net.Galreto.Warbots.Model
{
	public class Warbot
	{
		public String Name;
		public bool InGarage;
		public ChasisModuleInstance ChasisModuleInstance;
		public BodyModuleInstance BodyModuleInstance;
		public HandModuleInstance LeftHandModuleInstance;
		public HandModuleInstance RightHandModuleInstance;
		public ScannerModuleInstance ScannerModuleInstance;
		public GunModuleInstance GunD;
		public GunModuleInstance GunE;
		public GunModuleInstance GunF;
		public GunModuleInstance GunI;
		public GunModuleInstance GunH;
		public GunModuleInstance GunG;
		public GunModuleInstance GunK;
		public GunModuleInstance GunM;
		public GunModuleInstance GunN;
		public GunModuleInstance GunO;
		public GunModuleInstance GunP;
		public GunModuleInstance GunQ;
		public GunModuleInstance GunY;
		public GunModuleInstance GunZ;
		public List<InternalModuleInstanceInfoDTO> InternalModulesInfo;
		
		public Warbot ()
		{}
	}
}
