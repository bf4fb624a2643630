/*
 * Holds a fixed set of shared CDebugLogset instances, each pairing a category label with a hex
 * color string, so debug output can be tagged by subsystem.
 */
using UnityEngine;

public class CDEnum {

	public static readonly CDebugLogset LOG = new CDebugLogset	("LOG"	,"#808080ff");
	public static readonly CDebugLogset UNIT = new CDebugLogset	("UNIT"	,"#ffffffff");
	public static readonly CDebugLogset DATA = new CDebugLogset	("DATA"	,"#ffffffff");
	public static readonly CDebugLogset MOD = new CDebugLogset	("MOD"		,"#ff00ffff");
	public static readonly CDebugLogset ADV = new CDebugLogset	("ADV"		,"#ffff00ff");
	public static readonly CDebugLogset CORE = new CDebugLogset	("CORE"		,"#ffff00ff");
	public static readonly CDebugLogset ROOT = new CDebugLogset	("ROOT"		,"#ffff00ff");
	public static readonly CDebugLogset GAME = new CDebugLogset	("GAME"		,"#ffff00ff");

	/// <summary>
	/// SCENE and BTL use six-digit color strings, without the alpha pair that the other entries
	/// carry.
	/// </summary>
	public static readonly CDebugLogset SCENE = new CDebugLogset("SCENE", "#808080");
	public static readonly CDebugLogset MAP = new CDebugLogset("MAP", "#808080ff");
	public static readonly CDebugLogset CHAR = new CDebugLogset("CHAR", "#808080ff");

	public static readonly CDebugLogset DATASET = new CDebugLogset("DATASET", "#0080ffff");

	public static readonly CDebugLogset SKILL = new CDebugLogset("SKILL", "#00ff80ff");
	public static readonly CDebugLogset BTL = new CDebugLogset("BTL", "#000000");

	public static readonly CDebugLogset VALUE = new CDebugLogset("VALUE", "#ffffffff");
	/// <summary>
	/// VALUE1 to VALUE3 keep VALUE's label and color and add a third argument, a composite format
	/// string with two, three or four placeholders.
	/// </summary>
	public static readonly CDebugLogset VALUE1 = new CDebugLogset("VALUE", "#ffffffff","{0} = {1}");
	public static readonly CDebugLogset VALUE2 = new CDebugLogset("VALUE", "#ffffffff","{0} = {1}:{2}");
	public static readonly CDebugLogset VALUE3 = new CDebugLogset("VALUE", "#ffffffff","{0} = {1}:{2}:{3}");

}
