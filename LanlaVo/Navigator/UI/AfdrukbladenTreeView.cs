namespace LanlaVo.Navigator.UI
{
    /// <summary> De soorten knopen van de afdrukbladenboom, zoals TreeViewIndeling.GetItemTypeAfdrukbladenTreeView ze geeft. </summary>
    public enum AfdrukbladenTreeView { TypeSheet = 1, TypeView = 2 }
}
