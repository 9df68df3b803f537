/*
 * Pairs a Warbot with its WarbotInfo so that list items can read the name and the status from one
 * object.
 */
using Net.Galreto.Warbots.Model;

public class WarbotComplexInfo {

	public Warbot warbot;
	public WarbotInfo warbotInfo;

}
