/*
 * Declares a class holding one private static, parameterless method, ReplaceShader.
 */
using UnityEngine;

public class AutoReplaceShader {

	private static void ReplaceShader(){
	}
}
