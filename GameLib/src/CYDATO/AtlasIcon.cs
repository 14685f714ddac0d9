namespace CYDATO
{
    /// <summary>
    /// Where an icon id is drawn from: a sprite of an atlas, or, with no atlas, a loose texture
    /// named icon.
    /// </summary>
    public class AtlasIcon
    {
        public string atlas;
        public string icon;

        public AtlasIcon(string atlas, string icon)
        {
            this.atlas = atlas;
            this.icon = icon;
        }
    }
}
