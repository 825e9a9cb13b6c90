namespace JalviRix.ViewModel.Items.Waarde
{
    /// <summary>
    /// Selecteert een item uit een lijst van items ivm oopvragen van een waarde lijst.
    /// </summary>
    public class WaardeLijst
    {

    }
}
