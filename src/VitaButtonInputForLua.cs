/*
 * Exposes the shared VitaButtonInput to Lua scripts. The button queries take plain integer flags.
 * The stick getters are raw Lua functions that find the wrapper through the calling table's this
 * field and push a vector. Instance wraps the shared component each time it is called.
 */
using UnityEngine;
using TaldaDor.MkGo.Lua;
using UniLua;
using Adventure;

public class VitaButtonInputForLua
{
	/// <summary>
	/// Values equal the VitaButtonInput flags, so a script can OR or add distinct bits, e.g. kUp
	/// plus kCircle, and pass the sum to any query.
	/// </summary>
	public enum ButtonFlag
	{
		kLeftShoulder	= (int)VitaButtonInput.ButtonFlag.kLeftShoulder,
		kRightShoulder	= (int)VitaButtonInput.ButtonFlag.kRightShoulder,
		kLeft			= (int)VitaButtonInput.ButtonFlag.kLeft,
		kUp				= (int)VitaButtonInput.ButtonFlag.kUp,
		kRight			= (int)VitaButtonInput.ButtonFlag.kRight,
		kDown			= (int)VitaButtonInput.ButtonFlag.kDown,
		kSquare			= (int)VitaButtonInput.ButtonFlag.kSquare,
		kTriangle		= (int)VitaButtonInput.ButtonFlag.kTriangle,
		kCircle			= (int)VitaButtonInput.ButtonFlag.kCircle,
		kCross			= (int)VitaButtonInput.ButtonFlag.kCross,
		kSelect			= (int)VitaButtonInput.ButtonFlag.kSelect,
		kStart			= (int)VitaButtonInput.ButtonFlag.kStart,
		kLSLeft			= (int)VitaButtonInput.ButtonFlag.kLSLeft,
		kLSUp			= (int)VitaButtonInput.ButtonFlag.kLSUp,
		kLSRight		= (int)VitaButtonInput.ButtonFlag.kLSRight,
		kLSDown			= (int)VitaButtonInput.ButtonFlag.kLSDown,
		kRSLeft			= (int)VitaButtonInput.ButtonFlag.kRSLeft,
		kRSUp			= (int)VitaButtonInput.ButtonFlag.kRSUp,
		kRSRight		= (int)VitaButtonInput.ButtonFlag.kRSRight,
		kRSDown			= (int)VitaButtonInput.ButtonFlag.kRSDown,
	}

	private VitaButtonInput vita_button_input_;

	/// <summary>
	/// Private so that wrappers are only made by Instance.
	/// </summary>
	private VitaButtonInputForLua( VitaButtonInput vita_button_input )
	{
		vita_button_input_ = vita_button_input;
	}

	//-------------------------------------------------------------------------
	/*! ボタンが押されているか取得.
		@param		flags	取得するボタンのフラグ
		@return		ボタンが押されているか
	*/
	//-------------------------------------------------------------------------
	public bool IsButton( int flags )
	{
		// The integer is cast bit for bit, so bits outside the defined flags never match a held
		// button.
		return vita_button_input_.IsButton( (VitaButtonInput.ButtonFlag) flags );
	}

	//-------------------------------------------------------------------------
	/*! ボタンが押された瞬間かを取得.
		@param		flags	取得するボタンのフラグ
		@return		ボタンが押されているか
	*/
	//-------------------------------------------------------------------------
	public bool IsButtonDown( int flags )
	{
		return vita_button_input_.IsButtonDown( (VitaButtonInput.ButtonFlag) flags );
	}
	
	//-------------------------------------------------------------------------
	/*! ボタンが離された瞬間かを取得.
		@param		flags	取得するボタンのフラグ
		@return		ボタンが離されたか
	*/
	//-------------------------------------------------------------------------
	public bool IsButtonUp( int flags )
	{
		return vita_button_input_.IsButtonUp( (VitaButtonInput.ButtonFlag) flags );
	}

	//-------------------------------------------------------------------------
	/*! ボタンがリピートされているかを取得.
		@param		flags	取得するボタンのフラグ
		@return		ボタンがリピートされているか
	*/
	//-------------------------------------------------------------------------
	public bool IsButtonRepeat( int flags )
	{
		return vita_button_input_.IsButtonRepeat( (VitaButtonInput.ButtonFlag) flags );
	}
	
	//-------------------------------------------------------------------------
	/*! 左スティックの状態を取得する.
		@return		左スティックの変化状態
	*/
	//-------------------------------------------------------------------------
	[MkLuaDynamicBind]
	public static int LeftStick( ILuaState lua )
	{
		// this にアクセスしているのでコールはインスタンスかと思われる.
		if( lua.IsTable( 1 ) == false )
		{
			// Reached when argument 1 is not a table, as with a dot call that passes no receiver;
			// method-call syntax passes the calling table first.
			return lua.L_Error( "LeftStick is function not static." );
		}

		// The table's this field must hold a VitaButtonInputForLua for the cast below to succeed.
		lua.GetField( 1, "this" );
		VitaButtonInputForLua vita_button_input = lua.ToObject( -1 ) as VitaButtonInputForLua;

		// Pushes the stick vector as last written, and the return of 1 tells Lua there is one
		// result.
		Adventure.Vector2.Push( lua, vita_button_input.vita_button_input_.left_stick );

		return 1;
	}
	
	//-------------------------------------------------------------------------
	/*! 右スティックの変化値を取得する.
		@return		右スティックの変化値
	*/
	//-------------------------------------------------------------------------
	[MkLuaDynamicBind]
	public static int RightStick( ILuaState lua )
	{
		// this にアクセスしているのでコールはインスタンスかと思われる.
		if( lua.IsTable( 1 ) == false )
		{
			return lua.L_Error( "RightStick is function not static." );
		}
		
		// Uses the same lookup as LeftStick; only the pushed stick differs.
		lua.GetField( 1, "this" );
		VitaButtonInputForLua vita_button_input = lua.ToObject( -1 ) as VitaButtonInputForLua;
		
		Adventure.Vector2.Push( lua, vita_button_input.vita_button_input_.right_stick );
		
		return 1;
	}

	//-------------------------------------------------------------------------
	/* インスタンスを取得.
		@return		インスタンス
	*/
	//-------------------------------------------------------------------------
	public static VitaButtonInputForLua Instance()
	{
		// Each call makes a new wrapper, but all wrappers read the one shared VitaButtonInput
		// component.
		return new VitaButtonInputForLua( VitaButtonInput.Instance() );
	}
}
