/*
 * On click, asks the warehouse service for module counts and logs them as one text block; on
 * failure it logs a fixed message that leaves out the error type.
 */
using UnityEngine;

using Net.Galreto.Warbots;
using Net.Galreto.Warbots.Logger;
using Net.Galreto.Warbots.Server.Connection;
using Net.Galreto.Warbots.Server;
using Net.Galreto.Warbots.Model;

public class TestModulesCount : MonoBehaviour {

	public void OnClick(){
		WarehouseService svc = Context.ConnectionManager.GetConnection(ConnectionManager.ConnectionType.Game).WarehouseService;
		svc.GetModulesCount (OnModulesCountReceived, OnModulesCountError);
	}

	private void OnModulesCountReceived(ModulesCount count){
		string str = "ModuleCount[chasisCount = " + count.ChasisCount;
		// The per-type lists are optional; when one is null its section is simply left out of the
		// text.
		if (count.ChasisTypeModulesCount != null){
			str += ", chasisTypes = ";
			foreach (ChasisTypeModulesCount type in count.ChasisTypeModulesCount){
				// Each type goes on its own line as type = count followed by a comma.
				str += "\n" + type.Type + " = " + type.Count + ",";
			}
			str += "";
		}

		// The totals for the other module kinds are always written, whatever the per-type lists
		// hold.
		str += ",\n bodiesCount = " + count.BodiesCount + ",";
		str += "\n handsCount = " + count.HandsCount + ",";
		str += "\n scannersCount = " + count.ScannersCount + ",";
		str += "\n gunsCount = " + count.GunsCount + ",";

		if (count.GunTypeModulesCount != null){
			str += "\n gunTypes = ";
			foreach (GunTypeModulesCount type in count.GunTypeModulesCount){
				str += "\n" + type.Type + " = " + type.Count + ",";
			}
			str += "";
		}

		str += "]";

		Log.Debug("ModuledCount received: " + str);
	}

	private void OnModulesCountError(string errorType){
		Log.Debug("can't get ModulesCount error");
	}
}
