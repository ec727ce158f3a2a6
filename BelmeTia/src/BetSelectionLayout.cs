/*
 * Lets the player choose a bet before a race. Each selection handler sets the bet type and its
 * step and limit from UserState, then moves the shared pointer under that button and refreshes the
 * texts through SetValues. Plus and minus then move the amount by one step within the limit. Next
 * needs at least one fuel; it then builds a P2PRace or a ThrowRace from the chosen type and amount
 * and loads the race scene.
 */
using UnityEngine;
using LitJson;
using System.Text;

public class BetSelectionLayout : BaseLayout
{
    private int amount;
    private int incrementFactor;
    private int limit;
    private Constants.BetType betType;
	/// <summary>
	/// The pointer's local offset is taken in OnAppear and reapplied after each reparent, so the
	/// pointer sits the same way on every selection.
	/// </summary>
	private Vector3 selectionPointersLocalPos;

	public tk2dTextMesh title;
    public tk2dTextMesh betInfo;
    public Transform selectionPointer;
    public Transform selection01;
    public Transform selection02;
    public Transform selection03;
    public Transform selection04;
    public Transform selection05;
    public GameObject plus;
    public GameObject minus;
    public GameObject ValueContainer;
    public string opponentFbid;
    /// <summary>
    /// Being static, its value is shared by every instance and outlives this screen; it picks P2P
    /// over Throw in OnButtonNext.
    /// </summary>
    public static bool isChallengeWithFriend = false;
    /// <summary>
    /// Writes the title from the bet type, and the info text as the amount or, for a bike bet, as
    /// the current bike's name.
    /// </summary>
    private void	SetValues()
    {
        StringBuilder stringBuilder = new StringBuilder("Bet : ");
        switch (betType)
        {
            case Constants.BetType.Nothing:
                {
                    stringBuilder.Append("Nothing");
                }
                break;
            case Constants.BetType.BetMyCash:
                {
                    stringBuilder.Append("Cash");
                }
                break;
            case Constants.BetType.BetMyFeul:
                {
                    stringBuilder.Append("Feul");
                }
                break;
            case Constants.BetType.BetMyShield:
                {
                    stringBuilder.Append("Shield");
                }
                break;
            case Constants.BetType.BetMyBike:
                {
                    stringBuilder.Append("Bike");
                }
                break;

            default:
                break;
        }
        title.text = stringBuilder.ToString();

        if(betType == Constants.BetType.BetMyBike)
        {
            betInfo.text = string.Empty +GameManager.instance.currentBike.Name.Trim();
        }
        
        else
        {
            betInfo.text = string.Empty + amount;
        }
    }

	public override void OnAppear()
    {
        // The bike bet button is hidden when the current bike's Id is "1".
        if (GameManager.instance.currentBike.Id == "1")
        {
            selection05.gameObject.SetActive(false);
        }
        else
        {
            selection05.gameObject.SetActive(true);
        }
		// Captured before OnSelection01 reparents the pointer and reuses this offset; Nothing is
		// the default bet on each appearance.
		selectionPointersLocalPos = selectionPointer.localPosition;
		base.OnAppear ();
		OnSelection01 ();
		SetValues();
	}

	public override void OnDisappear()
    {
		base.OnDisappear ();
	}

	public void OnButtonIncrement()
    {
        // The amount never drops below one step here; e.g. with a cash limit of 1200 and an amount
        // of 1200, the sum 1300 clamps back to 1200.
        amount = Mathf.Clamp((amount + incrementFactor), incrementFactor, limit);
		SetValues();
	}
	
	public void OnButtonDecrement()
    {
        // The lower bound is one step, or the limit when that is smaller; e.g. with fuel 5, an
        // amount of 1 goes to 0 and clamps back to 1.
        amount = Mathf.Clamp((amount - incrementFactor), Mathf.Min(incrementFactor, limit), limit);
		SetValues();
	}
	
	public void OnSelection01()
    {
        betType = Constants.BetType.Nothing;
        incrementFactor = 0;

        amount =0;
		SetValues();
            plus.SetActive(false);
            minus.SetActive(false);
            ValueContainer.SetActive(false);
        selectionPointer.SetParent(selection01);
		selectionPointer.localPosition =  selectionPointersLocalPos;
	}
	
	public void OnSelection02()
    {
        betType = Constants.BetType.BetMyCash;
        incrementFactor = 100;
        limit = UserState.SharedInstance.Data.Coins;
        // Rounds the limit down to whole hundreds: 1250 coins give 1200, which is also the
        // starting amount.
        limit = limit - (limit % incrementFactor);

        amount = limit;
		SetValues();
            plus.SetActive(true);
            minus.SetActive(true);
            ValueContainer.SetActive(true);
        selectionPointer.SetParent(selection02);
		selectionPointer.localPosition =  selectionPointersLocalPos;
	}
	
	public void OnSelection03()
    {
        betType = Constants.BetType.BetMyFeul;
        // Fuel steps by one and starts at the player's full fuel count; shields follow the same
        // scheme.
        incrementFactor = 1;
        limit = UserState.SharedInstance.Data.Fuel;
        amount = limit;
		SetValues();
            plus.SetActive(true);
            minus.SetActive(true);
            ValueContainer.SetActive(true);
        selectionPointer.SetParent(selection03);
		selectionPointer.localPosition =  selectionPointersLocalPos;
	}
	
	public void OnSelection04()
    {
        betType = Constants.BetType.BetMyShield;
        incrementFactor = 1;
        limit = UserState.SharedInstance.Data.Shields;
        amount = limit;
		SetValues();
            plus.SetActive(true);
            minus.SetActive(true);
            ValueContainer.SetActive(true);
        selectionPointer.SetParent(selection04);
		selectionPointer.localPosition =  selectionPointersLocalPos;
	}
    public void OnSelection05()
    {
        betType = Constants.BetType.BetMyBike;
        // A bike bet is a fixed amount of 1 with no stepping; the value box shows the bike's name.
        incrementFactor = 0;
        limit = 1;
        amount = limit;
        SetValues();
            plus.SetActive(false);
            minus.SetActive(false);
            ValueContainer.SetActive(true);
        selectionPointer.SetParent(selection05);
        selectionPointer.localPosition =  selectionPointersLocalPos;
    }
	
	public override void OnButtonNext()
    {
        // Without at least one fuel, a popup is shown and no race is built.
        if (UserState.SharedInstance.Data.Fuel >= 1)
        {
            GameManager.instance.BankManager(1);
        }
        else
        {
            MainGameManagers.SharedInstance.ShowInfoPopup(("Sorry\n you don't  have enough fuel").ToUpper(), string.Empty);
            return;
        }
        
            

        // The race takes the selected bike, the trimmed bike type, the bet and the amount; a
        // friend challenge also carries opponentFbid.
        if (isChallengeWithFriend)
        {

            GameManager.instance.raceManager.InitilializeRace(new P2PRace(UserState.SharedInstance.SelectedBike, GameManager.instance.currentBike.Type.Trim(), betType, amount, opponentFbid), Constants.MultiplayerMode.P2P); 
        }
        else
        {
            GameManager.instance.raceManager.InitilializeRace(new ThrowRace(UserState.SharedInstance.SelectedBike, GameManager.instance.currentBike.Type.Trim(), betType, amount), Constants.MultiplayerMode.Throw); 
        }
         Application.LoadLevel("W1L1N");
    }   

}
