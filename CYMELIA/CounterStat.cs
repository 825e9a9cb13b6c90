using System.Xml;
namespace CYMELIA
{
   /// <summary>
   /// Deze stat houdt een counter bij in de vorm van een integer
   /// </summary>
   public class CounterStat : Stat
   {
      private const int
                  cHuidigeVersie = 0;

      protected const string
                  cStatElem = "counterstat";

      private const string
                  cVersieAttr = "versie";

      private int
                  mCounter;

      public static int
                  HuidigeVersie { get { return cHuidigeVersie; } }

      /// <summary>
      /// de waarde van de counter
      /// </summary>
      public int
                  Counter { get { return mCounter; } }

      public CounterStat(string ID) : base(ID) { }

      public CounterStat(string ID, string Description) : base(ID, Description) { }

      /// <summary>
      /// verhoogt de counter met 1 en retourneert de nieuwe waarde
      /// </summary>
      /// <returns>de nieuwe waarde van de counter</returns>
      public int Increment()
      {
         // No overflow check is done, so incrementing int.MaxValue wraps to int.MinValue in the
         // default unchecked context; decrementing below zero is allowed as well.
         mCounter++;
         return Counter;
      } //Increment()

      /// <summary>
      /// verlaagt de counter met 1 en retourneert de nieuwe waarde
      /// </summary>
      /// <returns>de nieuwe waarde van de counter</returns>
      public int Decrement()
      {
         mCounter--;
         return Counter;
      } //Decrement()

      /// <summary>
      /// zet de counter terug op 0 en retourneert de nieuwe waarde
      /// </summary>
      /// <returns>de nieuwe waarde van de counter (0)</returns>
      public int Reset()
      {
         mCounter = 0;
         return Counter;
      } //Reset()

      /// <summary>
      /// Maakt de XML repesentatie. Bij aanvullingen op het schema moet een nieuwe versie worden gemaakt.
      /// </summary>
      /// <param name="Doc">Het XML document waarvan het Element een kind is.</param>
      /// <returns>Het opgevulde XML element</returns>
      public override XmlElement ToXml(XmlDocument Doc)
      {
         if (Doc == null)
         {
            throw new CYMELIAArgumentNullException("Geen document aangeleverd.");
         }

         // The element is created by Doc but not attached; the caller must append it.
         XmlElement
                     Result = Doc.CreateElement(cStatElem);
         // The version number is written on every element so a reader can tell which layout it
         // holds; raise cHuidigeVersie whenever the children below change.
         Result.SetAttribute(cVersieAttr, CounterStat.cHuidigeVersie.ToString() );
         XmlElement
                     xel = Doc.CreateElement("description");
         // The description goes in a CDATA section so that characters such as < or & in it are
         // kept as text instead of being parsed as markup.
         xel.AppendChild(Doc.CreateCDataSection(this.Description));
         Result.AppendChild(xel);
         xel = Doc.CreateElement("count");
         // The count is written with the current culture's integer format, for example 42 becomes
         // "42".
         xel.InnerText = Counter.ToString();
         Result.AppendChild(xel);

         return Result;
      } //ToXml(XmlDocument Doc)
   } //CounterStat
} //CYMELIA
