/*
 * Binds the battle option widgets to the saved battle settings. OnSetParam writes each widget
 * change into the save data and updates the slider labels. SetOptionViewValue copies saved values
 * back into the widgets when the panel opens or is reset. Nothing needs to be pushed to other
 * scenes, so SetOptionValueSet has no body.
 */
using CoreSystem;
using DG.Tweening;
using CoreSystem.Expander;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OptionBattle2Control : CoreMonoBehaviour,IOptionHandler
{
	[SerializeField, SetComponent("ClickWait")]
	private SidesSelector _ClickWait;
	[SerializeField, SetComponent("WaitSpeed")]
	private SliderSelector _WaitSpeed;
	[SerializeField, SetComponent("AutoType")]
	private SidesSelector _AutoType;
	[SerializeField, SetComponent("BattleSpeed")]
	private SliderSelector _BattleSpeed;
	[SerializeField, SetComponent("WarCry")]
	private SidesSelector _WarCry;
	[SerializeField, SetComponent("Particle")]
	private SidesSelector _Particle;
	[SerializeField, SetComponent("Cutin")]
	private SidesSelector _Cutin;
	[SerializeField, SetComponent("Plate")] 
	private SidesSelector _Plate;
	[SerializeField, SetComponent("VsPanel")] 
	private SidesSelector _VsPanel;
	[SerializeField, SetComponent("Collective")] 
	private SidesSelector _Collective;
	[SerializeField, SetComponent("Script")]
	private SidesSelector _Scripts;

	/// <summary>
	/// Re-read from OptionSaveSet.Save on every access, like the adventure panel's properties.
	/// </summary>
	BattleOptionDataSet _battleOption => OptionSaveSet.Save.battleOption;
	DungeonOptionDataSet _dungeonOption => OptionSaveSet.Save.dungeonOption;

	// Start is called before the first frame update
	void Start()
	{
		gameObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
	}

	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Resets only the battle settings; dungeon options keep their values.
	/// </summary>
	public void ResetOptionValue()
	{
		_battleOption.ResetValue();
		SetOptionViewValue();
		SetOptionValueSet();
	}

	/// <summary>
	/// The key is the widget name, except "StatusMode", which has no widget field in this class.
	/// Toggles use b &gt; 0 as true, and the "Script" and "StatusMode" values are truncated to int.
	/// </summary>
	public void OnSetParam(string s, float b)
	{
		switch (s)
		{
			case "ClickWait":
			{
				_battleOption.click = b > 0f;

				break;
			}


			case "AutoType":
			{
				_battleOption.auto = b > 0f;
				break;
			}

			case "WaitSpeed":
			{
				_battleOption.clickWait = b;
                // Two decimals plus the seconds suffix, so 1 is displayed as "1.00秒".
                _WaitSpeed.Slider.MLabelTarget.text = $"{_battleOption.clickWait:0.00}秒";
				break;
			}

			case "BattleSpeed":
			{
				_battleOption.waitTime = b;
				// Two decimals with no unit, so 1 is displayed as "1.00".
				_BattleSpeed.Slider.MLabelTarget.text = $"{_battleOption.waitTime:0.00}";
				break;
			}

			case "WarCry":
			{
				_battleOption.hoarseness = b > 0f;
				break;
			}

			case "Particle":
			{
				_battleOption.particle = b > 0f;
				break;
			}

			case "Cutin":
			{
				_battleOption.viewCutin = b > 0f;
				break;
			}

			case "Plate":
			{
				_battleOption.viewPlate = b > 0f;
				break;
			}


			case "Collective":
			{
				_battleOption.collective = b > 0f;
				break;
			}

			case "VsPanel":
			{
				_battleOption.viewVersus = b > 0f;
				break;
			}

			case "Script":
			{
				_battleOption.script = (int) b;
				break;
			}
			case "StatusMode":
			{
				_battleOption.statusMode = (int) b;
				break;
			}
		}
	}

	public void SetOptionViewValue()
	{
		_ClickWait.SetSelect(_battleOption.click);

		_AutoType.SetSelect(_battleOption.auto);
		_WaitSpeed.SetSelect(_battleOption.clickWait);
		// Labels are written after SetSelect, so they show the saved value in the same format that
		// OnSetParam uses.
		_WaitSpeed.Slider.MLabelTarget.text = $"{_battleOption.clickWait:0.00}秒";
		_BattleSpeed.SetSelect(_battleOption.waitTime);
		_BattleSpeed.Slider.MLabelTarget.text = $"{_battleOption.waitTime:0.00}";
		_WarCry.SetSelect(_battleOption.hoarseness);
		_Particle.SetSelect(_battleOption.particle);
		_Cutin.SetSelect(_battleOption.viewCutin);
		_Plate.SetSelect(_battleOption.viewPlate);
		_VsPanel.SetSelect(_battleOption.viewVersus);
		_Collective.SetSelect(_battleOption.collective);
		_Scripts.SetSelect(_battleOption.script);
	}

	public void SetOptionValueSet()
	{
	}


	/// <summary>
	/// Widgets are refreshed before the panel is activated, and the panel is simply deactivated on
	/// close.
	/// </summary>
	public void OnOpenClose(bool b)
	{
		if (b)
		{
			SetOptionViewValue();

			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
