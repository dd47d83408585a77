/*
 * Drives the second field map. Initialize wires the click handlers once. OnChangeScenery resets
 * the panels, ads, back key and music each time the map is entered, then calls SetImages to redraw
 * stage and sub-stage state from Globals.stageClear. Tapping a stage button runs OpenSubWindow,
 * which stores stage 11 to 20 in Globals.battleStage, picks a sub-stage and opens the sub-window.
 * The battle button then checks points and the team before switching to the Battle scenery.
 */
using UnityEngine;

using static com.dornetro.unityLibraries.LS;

public class Field2Script : SceneryBase , ISceneryBase{

	public Field2Script( string layoutName ) : base( layoutName ){
	}

	public void Initialize(){

		for( int i = 1; i <= 10 ; i++ ){
			// Each handler captures its own copy, because a for loop variable is shared across
			// iterations; capturing i directly would give every handler the value 11.
			int i_copy = i;
			ClickEvent.ModificationColliderSize( Find("Field2_stage"+i) , 1f ,2f );
			ClickEvent.SetOnClickEvent( Find("Field2_stage"+i) ,
			                           delegate{ OpenSubWindow( i_copy );} ,UIButtonMessage.Trigger.OnClick );
			
		}

		// Choosing a sub-stage only records it and redraws; which of these buttons are active is
		// decided by SetImages.
		for( int i = 1 ; i <= 5 ; i++ ){
			int i_copy = i;
			ClickEvent.SetOnClickEvent( Find("SubWindow/Field_sub_"+i) ,
			                           delegate{ Globals.battleSubStage = i_copy ;SetImages();} ,UIButtonMessage.Trigger.OnClick );
		}


		ClickEvent.SetOnClickEvent( Find( "SubWindow/Field_sub_button_battle" ) ,
		                           delegate{
			// Total points must reach three times the sub-stage's attack value, or the caution
			// panel opens instead; with an attack of 100, 299 points shows the caution and 300
			// goes on.
			if(Globals.totalPoint < StageSetting.stageAttack[""+Globals.battleStage+"-"+ Globals.battleSubStage]*3 ){
				Control.subLayouts["FieldCaution"].SetActive(true);
			}else{
				OnClickBattleStart();
			}
		} ,UIButtonMessage.Trigger.OnClick );


		ClickEvent.SetOnClickEvent(Find( "SubWindow/dummy" ) ,
		                           delegate{
			Find( "SubWindow" ).SetActive( false );
			
		} ,UIButtonMessage.Trigger.OnClick );

		ClickEvent.SetOnClickEvent(Find( "SubWindow/Field_shop") , delegate{
			// Moves the shop scroll view by the negative of its current local y, bringing it back
			// to zero before the Shop scenery is shown.
			Control.layouts["Shop"].transform.Find("ShopScroll").GetComponent<UIScrollView>()
				.MoveRelative(new Vector3( 0f, -Control.layouts["Shop"].transform.Find("ShopScroll").localPosition.y, 0f));
			Control.changeSencery("Shop");
		} , UIButtonMessage.Trigger.OnClick );

		ClickEvent.SetOnClickEvent(Find( "SubWindow/Field_pazzleCandy") , delegate{
			Application.OpenURL( "market://details?id=com.example.puzzlegame&referrer=utm_source%3DsatsutabaMap%26utm_medium%3DsatsutabaMap%26utm_content%3DsatsutabaMap" );
		} , UIButtonMessage.Trigger.OnClick );

		ClickEvent.SetOnClickEvent(Find( "Field_button_team" ) ,
		                           delegate{ Control.changeSencery( "Team" ); } ,UIButtonMessage.Trigger.OnClick );
		ClickEvent.SetOnClickEvent(Find( "Field_button_training" ) ,
		                           delegate{ Control.changeSencery( "Training" ); } ,UIButtonMessage.Trigger.OnClick );

		ClickEvent.SetOnClickEvent(Find( "Field2_move_stage" ) , delegate{ Control.changeSencery( "Field" ); } , UIButtonMessage.Trigger.OnClick );


	}


	public void OnChangeScenery(){
		// The icon ad is shown and moved only while the ad-off purchase flag is zero.
		if (Globals.userData ["AdOffBought"] == 0) {
			AdManager adManager = AdManager.GetInstance ();
			adManager.ShowSelect(new string[]{ "IMobileIconAd" });	
			adManager.Get ("IMobileIconAd").Move (0, -375);
		}

		// On this map the back key returns to the first field map rather than leaving the fields.
		Control.SetBackKeyEvent (delegate {
			Control.changeSencery("Field");
		});


		Control.subLayouts["FrontPanel"].SetActive(true);
		Control.subLayouts["FrontPanel_point"].SetActive(true);

		Globals.nowField = 2;

		Find( "SubWindow" ).SetActive( false );

		// The sub-window is hidden first, so SetImages redraws state the player cannot yet see.
		SetImages();

		Sound.PlayBGM("Sound/field1",true,0.5f);

		Hide( new string[]{ "SubWindow/Field_pazzleCandy" } );
	}
	
	public void Loop(){
	}
	
	public void SetImages(){

		for( int i = 2; i <= 10 ; i++ ){
			// Button i unlocks when the previous stage on this map, numbered i+9, has its first
			// sub-stage cleared; for i = 2 the key is "11-1". Button 1 is never hidden here.
			if( Globals.stageClear[""+(i+9)+"-1"] ){
				Show( new string[]{ "Field2_stage"+i});
			}else{
				Hide( new string[]{ "Field2_stage"+i});
			}
		}

		if( Globals.battleStage != 0 ){

			// Stage text sprites on this map are numbered 1 to 10, so 10 is subtracted from the
			// stored 11 to 20.
			ImageUtils.ChangeSprite(  Find("SubWindow/StageNumber") , "Field2_sub_text_"+(Globals.battleStage - 10) );
			ImageUtils.ChangeSprite(  Find("SubWindow/Field_sub_1") , "Field_sub_"+Globals.battleStage+"_1" );
			for( int i = 2 ; i <= 5 ; i++ ){
				// Sub-stage i opens only once sub-stage i-1 of the same stage is cleared;
				// otherwise its off image stands in its place.
				if( Globals.stageClear[ ""+Globals.battleStage+"-"+(i-1)]){
					Find("SubWindow/Field_sub_"+i).SetActive( true );
					Find("SubWindow/Field_off_"+i).SetActive( false );
				}else{
					Find("SubWindow/Field_sub_"+i).SetActive( false );
					Find("SubWindow/Field_off_"+i).SetActive( true );
				}
			}

			for( int i = 1 ; i <= 5 ; i++ ){
				if( i == Globals.battleSubStage ){
					Find("SubWindow/Field_now_"+i).SetActive( true );
				}else{
					Find("SubWindow/Field_now_"+i).SetActive( false );
				}

				if( Globals.stageClear[ Globals.battleStage + "-"+i ] ){
					Find("SubWindow/Field_sub_clear_"+i).SetActive( true );
				}else{
					Find("SubWindow/Field_sub_clear_"+i).SetActive( false );
				}
			}
		}

		ImageUtils.SetImageNumbersReadableAir( Globals.userData["Exp"] , Find("Exp") , ImageUtils.ImageNumbersAlign.Right );

	}


	public void OpenSubWindow( int stageNumber ){
		// Scans from 5 down to 1, so the last assignment is the lowest uncleared sub-stage: with 1
		// and 2 cleared it ends at 3, and with all five cleared it stays at 5.
		Globals.battleStage = stageNumber + 10;
		Globals.battleSubStage = 5;
		for( int i = 5 ; i >= 1 ; i-- ){
			if( !Globals.stageClear[ Globals.battleStage + "-" + i ] ){
				Globals.battleSubStage = i;
			}
		}
		// Redrawing before activation keeps the window from showing the previous stage's state.
		SetImages();
		Find( "SubWindow" ).SetActive( true );
	}


	
	public void OnClickBattleStart(){

		// At least one of the three team slots must be non-zero; otherwise the error panel opens
		// and no battle starts.
		if( Globals.userData["battleMember1"] == 0 && Globals.userData["battleMember2"] == 0 && Globals.userData["battleMember3"] == 0){
			Control.subLayouts["FieldError"].SetActive(true);
		}else{
			Control.changeSencery("Battle");
		}
	}



}
