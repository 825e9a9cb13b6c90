namespace CylaZo.BlokDefinitie
{
    /// <summary>
    /// How a house definition is used: edited, or shown on a site, where the definition does not
    /// change and the paths of its building pieces are cached.
    /// </summary>
    public enum ApplicatieModus
    {
        Bewerken,
        Site
    }
}
