/*
 * Drives the first field map. It follows the same flow as the second map: one-time handler wiring
 * in Initialize, a per-entry reset in OnChangeScenery, and redraws through SetImages from
 * Globals.stageClear. Here stage numbers 1 to 10 are stored directly in Globals.battleStage.
 * Initialize also registers the handlers for the FieldError and FieldCaution panels, and a move
 * button that leads to the second map. OpenSubWindow, the point check and OnClickBattleStart share
 * Globals.battleStage and Globals.battleSubStage, so these must be set before a battle starts.
 */
using UnityEngine;

using static com.dornetro.unityLibraries.LS;

public class FieldScript : SceneryBase , ISceneryBase{

	public FieldScript( string layoutName ) : base( layoutName ){
	}

	public void Initialize(){

		for( int i = 1; i <= 10 ; i++ ){
			// A per-iteration copy is needed; capturing the shared loop variable would make every
			// button open stage 11.
			int i_copy = i;
			ClickEvent.ModificationColliderSize( Find("Field_stage"+i) , 1f ,2f );
			ClickEvent.SetOnClickEvent( Find("Field_stage"+i) ,
			                           delegate{ OpenSubWindow( i_copy );} ,UIButtonMessage.Trigger.OnClick );
			
		}

		for( int i = 1 ; i <= 5 ; i++ ){
			int i_copy = i;
			ClickEvent.SetOnClickEvent( Find("SubWindow/Field_sub_"+i) ,
			                           delegate{ Globals.battleSubStage = i_copy ;SetImages();} ,UIButtonMessage.Trigger.OnClick );
		}


		ClickEvent.SetOnClickEvent( Find( "SubWindow/Field_sub_button_battle" ) ,
			                          delegate{
				// Needs total points of at least three times the attack value, e.g. 300 for an
				// attack of 100, or the caution panel appears.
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
			// Resets the shop scroll to a local y of zero by moving it back by its current offset,
			// then switches to Shop.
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

		// These handlers are registered on the FieldError and FieldCaution sub-layouts, which the
		// second map also opens, so their buttons run this class's methods there too.
		ClickEvent.SetOnClickEvent(Control.subLayouts["FieldError"].transform.Find("Peke") ,
		                           delegate{ Control.subLayouts["FieldError"].SetActive( false ); } );
		ClickEvent.SetOnClickEvent(Control.subLayouts["FieldError"].transform.Find("Button_team") ,
		                           delegate{ Control.changeSencery( "Team" ); }  );
		ClickEvent.SetOnClickEvent(Control.subLayouts["FieldCaution"].transform.Find("Field_caution_cancel") ,
		                           delegate{ Control.subLayouts["FieldCaution"].SetActive( false ); } );
		// Going ahead from the caution skips the point check but still runs the team check in
		// OnClickBattleStart.
		ClickEvent.SetOnClickEvent(Control.subLayouts["FieldCaution"].transform.Find("Field_caution_go") ,
		                           delegate{ OnClickBattleStart(); } );

		ClickEvent.SetOnClickEvent(Find( "Field_move_stage" ) , delegate{ Control.changeSencery( "Field2" ); } , UIButtonMessage.Trigger.OnClick );


	}
	
	
	public void OnChangeScenery(){
		if (Globals.userData ["AdOffBought"] == 0) {
			AdManager adManager = AdManager.GetInstance ();
			adManager.ShowSelect(new string[]{ "IMobileIconAd" });	
			adManager.Get ("IMobileIconAd").Move (0, -375);
		}

		// From the first map the back key leaves the fields for the Top scenery.
		Control.SetBackKeyEvent (delegate {
			Control.changeSencery("Top");
		});


		Control.subLayouts["FrontPanel"].SetActive(true);
		Control.subLayouts["FrontPanel_point"].SetActive(true);

		// Records which map is current, 1 here and 2 on the second map.
		Globals.nowField = 1;

		Find( "SubWindow" ).SetActive( false );

		SetImages();

		Sound.PlayBGM("Sound/field1",true,0.5f);

		Hide( new string[]{ "SubWindow/Field_pazzleCandy" } );
	}
	
	public void Loop(){
	}
	
	public void SetImages(){
		for( int i = 2; i <= 10 ; i++ ){
			// Button i unlocks once stage i-1 has its first sub-stage cleared; for example,
			// Field_stage3 needs key "2-1".
			if( Globals.stageClear[""+(i-1)+"-1"] ){
				Show( new string[]{ "Field_stage"+i});
			}else{
				Hide( new string[]{ "Field_stage"+i});
			}
		}

		// The move button to the second map appears only after stage 10's first sub-stage is
		// cleared.
		if( Globals.stageClear["10-1"] ){
			Show( new string[]{ "Field_move_stage" });
		}else{
			Hide( new string[]{ "Field_move_stage" });
		}

		if( Globals.battleStage != 0 ){

			// Unlike the second map, this map also swaps the sprites of sub-stages 3 and 5 and
			// their off images for each stage, using the stage number as stored.
			ImageUtils.ChangeSprite(  Find("SubWindow/StageNumber") , "Field_sub_text_"+Globals.battleStage );
			ImageUtils.ChangeSprite(  Find("SubWindow/Field_sub_1") , "Field_sub_"+Globals.battleStage+"_1" );
			ImageUtils.ChangeSprite(  Find("SubWindow/Field_sub_3") , "Field_sub_"+Globals.battleStage+"_3" );
			ImageUtils.ChangeSprite(  Find("SubWindow/Field_sub_5") , "Field_sub_"+Globals.battleStage+"_5" );
			ImageUtils.ChangeSprite(  Find("SubWindow/Field_off_3") , "Field_off_"+Globals.battleStage+"_3" );
			ImageUtils.ChangeSprite(  Find("SubWindow/Field_off_5") , "Field_off_"+Globals.battleStage+"_5" );

			for( int i = 2 ; i <= 5 ; i++ ){
				// A sub-stage after the first unlocks only when the one before it is cleared; e.g.
				// with "4-2" cleared on stage 4, sub-stage 3 is shown and its off image hidden.
				if( Globals.stageClear[ ""+Globals.battleStage+"-"+(i-1)]){
					Find("SubWindow/Field_sub_"+i).SetActive( true );
					Find("SubWindow/Field_off_"+i).SetActive( false );
				}else{
					Find("SubWindow/Field_sub_"+i).SetActive( false );
					Find("SubWindow/Field_off_"+i).SetActive( true );
				}
			}

			for( int i = 1 ; i <= 5 ; i++ ){
				// Exactly one current marker is shown, the one matching Globals.battleSubStage;
				// clear marks follow each sub-stage's own clear flag.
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

		// Experience is drawn as number images aligned right.
		ImageUtils.SetImageNumbersReadableAir( Globals.userData["Exp"] , Find("Exp") , ImageUtils.ImageNumbersAlign.Right );

	}


	public void OpenSubWindow( int stageNumber ){
		Globals.battleStage = stageNumber;
		Globals.battleSubStage = 5;
		// Ends on the lowest uncleared sub-stage, or stays at 5 when all five are cleared.
		for( int i = 5 ; i >= 1 ; i-- ){
			if( !Globals.stageClear[ Globals.battleStage + "-" + i ] ){
				Globals.battleSubStage = i;
			}
		}
		SetImages();
		Find( "SubWindow" ).SetActive( true );
	}



	public void OnClickBattleStart(){

		// The battle starts only if some team slot is non-zero; an empty team shows the error
		// panel, whose team button leads to Team.
		if( Globals.userData["battleMember1"] == 0 && Globals.userData["battleMember2"] == 0 && Globals.userData["battleMember3"] == 0){
			Control.subLayouts["FieldError"].SetActive(true);
		}else{
			Control.changeSencery("Battle");
		}
	}



}
