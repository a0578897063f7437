/*
 * Keeps a score in four byte-sized fields of a ScoreBoard, read back as a base-256 number and
 * updated by adding a score with carries into the higher fields.
 */
using UnityEngine;

public class MemoryDefender : System.Object
{
	/// <summary>
	/// Example: firstline 44 and secondline 1, the rest 0, give 44 + 256 = 300.
	/// </summary>
	public static int deCription_score( ScoreBoard sb )
	{
		// 255는 메모리 최대치이고 4를 곱하면 아래와 같이 1byte씩 4개가 된다.
		return sb.firstline + sb.secondline * 256 + sb.thirdline * 65536 + sb.fourthline * 16777216;
	}

	/// <summary>
	/// Example: firstline 200 plus score 100 reaches 300, so secondline gains 1 and firstline
	/// becomes 300 - 256 = 44; chaining is then computed from the updated firstline, 44 + 100 is
	/// below 256, so it also gains 1.
	/// </summary>
	public static void calculator_for_score( ref ScoreBoard sb , int score )
	{
		int ThirdLineCount = 0;
		if( sb.firstline + score >= 256 )
		{
			int sotai_max_line_value = sb.firstline + score > 256? ( sb.firstline + score ) / 256 : 1;
			if( sotai_max_line_value + sb.secondline >= 256) // 3 line
			{
				ThirdLineCount = sb.secondline + ( sb.firstline + score ) > 256 ? ( sb.firstline + score ) / 256 : 1;
			}
			else
				sb.secondline += (byte)(sb.firstline + score > 256? ( sb.firstline + score ) / 256 : 1);
			
			sb.firstline = ( byte )( sb.firstline + score - 256 * ( sb.firstline + score > 256? ( sb.firstline + score ) / 256 : 1 ) );
			sb.chaining += (short)( sb.firstline + score > 256 ? ( sb.firstline + score ) / 256 : 1 ) ;
			
			sb._called_boolean_first = true;
		}
		else if( sb.firstline + score < 256 )
			sb.firstline += ( byte )( score ); 

		
			if( ThirdLineCount + sb.secondline >= 256) // 3 line
			{
			int tmp_third_line = sb.thirdline; // 3line byte에 값입력
			int sowon = (byte)( ( ThirdLineCount + sb.secondline ) / 256 ) > 1 ? (byte)( ( ThirdLineCount + sb.secondline ) / 256 ) : 1;

				sb.thirdline = ( byte )( tmp_third_line +  sowon );
				sb.secondline = ( byte )(sb.secondline +  ThirdLineCount - 256 * ( ThirdLineCount > 256? ( ThirdLineCount ) / 256 : 1) );
				sb._called_boolean_second = false;
			}
	}
}
