/*
 * Splits a typed command on spaces, parentheses and commas, then runs a full or UI-only resource
 * test by its first word.
 */
using UnityEngine;

public class UIChar_LocalCommands
{
    public static void HandleCommand(string command) 
    {
		string[] paras = command.Split(new char[] { ' ', '(', ')', ',' });

		string Control = paras[0];

        switch (Control)
		{
			case "TestResources":
				TestResources.Test(new TestResources.TestOptionsStruct());
				break;

			case "TestUI":
				TestResources.Test(new TestResources.TestOptionsStruct(false) { TestUI = true });
				break;

            default:
                break;
        }
	}
}
