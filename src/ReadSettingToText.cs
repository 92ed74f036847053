using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Pulls data from the settings file and applies it to a text element.
/// </summary>
public class ReadSettingToText : MonoBehaviour
{
    public Enums.DataTypes DataType = Enums.DataTypes.VersionInformation;

    private void Start()
    {
        // Needs a Text component on the same object; any other DataType leaves the text unchanged.
        Text text = this.GetComponent<Text>();
        switch(this.DataType)
            {
                case Enums.DataTypes.VersionInformation:
                    text.text = "V: " + Settings.Instance.Version;
                    break;
            }
    }
}
