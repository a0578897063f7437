/*
 * Declares labelled input widgets for vectors, integers, string choices and enum choices on top of
 * IGUIHelper; each takes the current value and returns the edited one.
 */
using System;

using UnityEngine;

/*======================================================================================
	UnityEditor 쪽의 헬퍼 함수 중 MonoBehaviour 출력에 사용하는 함수를
	런-타임에서 재정의한 인터페이스 입니다.
======================================================================================*/
public interface IGUIBehaviourEditorHelper : IGUIHelper
{
	Vector2 Vector2Field( string label, Vector2 val );
	/// <summary>
	/// Both Popup overloads take and return the selected index into displayedOptions; the second
	/// adds a leading label.
	/// </summary>
	int Popup( int selectedIndex, string[] displayedOptions, GUIStyle style, params GUILayoutOption[] options );
	int Popup( string label, int selectedIndex, string[] displayedOptions, GUIStyle style, params GUILayoutOption[] options );
	System.Enum EnumPopup( string label, System.Enum selected, params GUILayoutOption[] options );
	int IntField( string label, int val );
}
