/*
 * Energy refill screen: each frame it rewrites the refill and wait labels from RPGManager's energy
 * and timer, and hides the refill button at max energy. The first refill is free and completes a
 * progression rule. Later refills cost premium currency; without enough, the player is offered the
 * gold store. A refill sets energy to max, saves, and goes back.
 */
using UnityEngine;

public class GUIEnergyScreen : GUIScreenBase
{
	public MUIButton button_fillTank;
	public MUIButton button_inviteFriends;
	public MUIButton button_wait;
	public BitmapTextRenderer text_fillTank;
	public BitmapTextRenderer text_wait;

	public static GUIEnergyScreen instance
	{
		get { return DisabledSingleton<GUIEnergyScreen>.instance; }
	}

	protected void Start()
	{
		this.button_fillTank.SetClickCallback(this.FillTankClicked);
		// Waiting just goes back.
		this.button_wait.SetClickCallback((MUIElement elem) => GUIManager.BackButtonClicked());
		return;
	}

	private void Update()
	{
		this.UpdateWaitText();
		this.UpdateFillText();
		return;
	}

	private void UpdateFillText()
	{
		// The price is added to the label only after the free first refill has been used.
		bool maxEnergy = RPGManager.energy >= GameManager.tuningData.Tuning_MaxEnergy;
		bool firstOut = !ProgressionManager.instance.IsFirstOutOfEnergyComplete();

		if (maxEnergy)
		{
			this.text_fillTank.SetText(Util.GetLocalizedString(1895212897));
		}
		else if (firstOut)
		{
			this.text_fillTank.SetText(Util.GetLocalizedString(898361868));
		}
		else
		{
			this.text_fillTank.SetText(Util.GetLocalizedString(898361868) + ": <#F0CC22>{" + GameManager.tuningData.Price_ToFillEnergy + "<#>");
		}

		button_fillTank.gameObject.SetActive(!maxEnergy);
	}

	private void UpdateWaitText()
	{
		bool maxEnergy = RPGManager.energy >= GameManager.tuningData.Tuning_MaxEnergy;

		if (maxEnergy)
		{
			this.text_wait.SetText(Util.GetLocalizedString(1664962594));
		}
		else
		{
			string energyFill = Util.GetLocalizedString(1856978540) + ": ";

			// Under a minute shows whole seconds; otherwise it shows rounded minutes. For example,
			// 45.4 shows 45s and 200 shows 3m.
			if (RPGManager.energyTimer < 60f)
			{
				energyFill += RPGManager.energyTimer.ToString("N0") + "s";
			}
			else
			{
				energyFill += Mathf.RoundToInt(RPGManager.energyTimer / 60f) + "m";
			}

			this.text_wait.SetText(energyFill);
		}
	}

	private void FillTankClicked(MUIElement elem)
	{
		// The free first refill is checked before whether the player can afford one.
		if (!ProgressionManager.instance.IsFirstOutOfEnergyComplete())
		{
			this.FillTank();
			ProgressionManager.instance.CompleteRule(112943050);
		}
		else if (InventoryManager.instance.premiumCurrency >= GameManager.tuningData.Price_ToFillEnergy)
		{
			this.FillTank(null);
			Analytics.Event("Fill Energy Clicked");
		}
		else
		{
			DialogManager.instance.DoTwoButtonDialog(Util.GetLocalizedString(979120698), Util.GetLocalizedString(1526791105), this.GetGold,
				Util.GetLocalizedString(1296540802), null, Util.GetLocalizedString(452491425));
		}
	}

	/// <summary>
	/// Paid path: takes the price, then runs the same refill as the free path.
	/// </summary>
	private void FillTank(MUIElement elem)
	{
		InventoryManager.instance.premiumCurrency -= GameManager.tuningData.Price_ToFillEnergy;
		this.FillTank();
	}

	private void FillTank()
	{
		SoundManager.PlayOneShot("Energy_Refill");

		RPGManager.energy = GameManager.tuningData.Tuning_MaxEnergy;
		SaveDataInterface.Save();
		GUIManager.BackButtonClicked();
	}

	private void GetGold(MUIElement elem)
	{
		GUIManager.ChangeScreen(GUIGoldStoreScreen.instance);
	}

	public override void OnScreenEnabled(bool on)
	{
		if (on)
		{
			UpdateFillText();
			UpdateWaitText();
			Analytics.Screen("Energy");
		}
		else
		{
			// Exit gamestate
		}
	}
}
