namespace LanlaVo.Invalshoek
{
  // De requests van de Invalshoek-dock, afgehandeld door RequestHandler.Execute
  public enum RequestIdInvh
  {
    None = 0, // Nog geen actie is gevraagd
    SetViewTemplate,
    ManageViewTemplates,
    ImportInvalshoekTemplates,
    VerbergElementen,
    TransparantElementen,
    InvalhoekLoskoppelen,
    InvalhoekSlotSchakelen
  }
}
