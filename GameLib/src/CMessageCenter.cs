/*
 * Helpers that turn career ids and error codes into localized text from MCsv and show messages
 * through UIErrorTips as 1.5 second windows.
 */
using CYDATO;

public class CMessageCenter : LSingleton<CMessageCenter>
{
    static string[] careerKeys = new string[] { "career1Str", "career2Str", "", "career3Str" };

    /// <summary>
    /// Valid careers are 1, 2 and 4; career 4 reads index 3, career3Str, and any other value
    /// returns errorCareer.
    /// </summary>
    public string getCareerName(uint career)
    {
        if ((career < 1) || (career > 4) || (career == 3))
            return "errorCareer";
        return LSingleton<MCsv>.Instance.Str(careerKeys[career - 1]);
    }

    public string getCampName(int camp)
    {
        return LSingleton<MCsv>.Instance.Str("unimplemented");
    }


    public void ShowMsgBox(string param)
    {

    }

    public void ShowErrorBox(string param, bool readCsv = true)
    {
        if(readCsv)
        {
            param = LSingleton<MCsv>.Instance.Str(param);
        }

        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(param, true, 1.5f);
    }

    /// <summary>
    /// The error code is looked up by its decimal text, so error 12 reads key 12.
    /// </summary>
    public void ShowErrorBox(int errorNo)
    {
        string param = LSingleton<MCsv>.Instance.ErrorStr(errorNo.ToString());
        LSingleton<UIErrorTips>.Instance.CreateMessageWindow(param, true, 1.5f);
    }

    public void ShowReconnectBox(string param)
    {

    }

    public void ShowFloatLabel(string param)
    {

    }
}
