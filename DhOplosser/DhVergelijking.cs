using System;
using System.Collections.Generic;

namespace DhOplosser
{
	public class DhVergelijking: DhMatrix
	{

		// Constructor

		public DhVergelijking(int AantalVariabelen)
			:base(AantalVariabelen+1)
		{

		}

		public DhVergelijking(DhVergelijking Bron)
			:base((DhMatrix)Bron)
		{
			
		}

		// Eigenschap
		public int		Aantal
		{
			get
			{
				return this.AantalRijen;
			}
		}

		// Vergelijkingsvormen

		public bool		VoegVergelijkingToe(int KolomNr,double Waarde, out int Index)
		{
			// Maak een vector, tot de laatste worden alle kolommen 0 tot Waarde

			DhVector	v	= new DhVector(this.AantalKolommen);

			// Builds the row for x[KolomNr] = Waarde.
			for(int i=0;i<this.AantalKolommen;i++)
			{
				if(i == KolomNr)
				{
					v[i]	= 1;
				}
				else if(i == (this.AantalKolommen-1))
				{
					v[i]	= Waarde;
				}
				else
				{
					v[i]	= 0;
				}
			}

			return VoegVergelijkingToe(v,out Index);
		}

		public bool		VoegVergelijkingToe(int KolomNrVan, int KolomNrTot,double Waarde, out int Index)
		{
			// Maak een vector, tot de laatste worden alle kolommen 0 tot Waarde

			DhVector	v	= new DhVector(this.AantalKolommen);

			// Builds the row for x[KolomNrTot] - x[KolomNrVan] = Waarde.
			for(int i=0;i<this.AantalKolommen;i++)
			{
				if(i == KolomNrVan)
				{
					v[i]	= -1;
				}
				else if(i == KolomNrTot)
				{
					v[i]	= 1;
				}
				else if(i == (this.AantalKolommen-1))
				{
					v[i]	= Waarde;
				}
				else
				{
					v[i]	= 0;
				}
			}

			return VoegVergelijkingToe(v,out Index);
		}

		public bool		VoegVerhoudingToe(int BronNr, int DoelNr, double Verhouding, double Waarde, out int Index)
		{
			DhVector	v	= new DhVector(this.AantalKolommen);
			
			// Builds the row for x[DoelNr] - Verhouding * x[BronNr] = Waarde; for example
			// Verhouding 2 and Waarde 0 give x[DoelNr] = 2 * x[BronNr].
			for(int i=0;i<this.AantalKolommen;i++)
			{
				if(i == BronNr)
				{
					v[i]	= -Verhouding;
				}
				else if(i == DoelNr)
				{
					v[i]	= 1;
				}
				else if(i == (this.AantalKolommen-1))
				{
					v[i]	= Waarde;
				}
				else
				{
					v[i]	= 0;
				}
			}

			return VoegVergelijkingToe(v,out Index);

		}

		public bool		VoegVerhoudingToe(long BronNrVan, long BronNrTot, long DoelNrVan, long DoelNrTot, double Verhouding, double Waarde, out int Index)
		{
			DhVector	v	= new DhVector(this.AantalKolommen);
			
			for(int i=0;i<this.AantalKolommen;i++)
			{
				if(i == BronNrVan)
				{
					v[i]	= Verhouding;
				}
				else if(i == BronNrTot)
				{
					v[i]	= -Verhouding;
				}
				else if(i == (this.AantalKolommen-1))
				{
					v[i]	= Waarde;
				}
				else
				{
					v[i]	= 0;
				}
			}

			DhVector	v1	= new DhVector(this.AantalKolommen);

			for(int i=0;i<this.AantalKolommen;i++)
			{
				if(i == DoelNrVan)
				{
					v1[i]	= -1;
				}
				else if(i == DoelNrTot)
				{
					v1[i]	= 1;
				}
				else
				{
					v1[i]	= 0;
				}
			}

			// The two rows are added, giving Verhouding*(x[BronNrVan]-x[BronNrTot]) + x[DoelNrTot]
			// - x[DoelNrVan] = Waarde.
			return VoegVergelijkingToe(v+v1,out Index);

		}

		public bool			VoegSomToe(double Som, out int Index)
		{
			// Maak een vector, tot de laatste worden alle kolommen 1 tot Som
			DhVector		v		= new DhVector(this.AantalKolommen);

			// Every variable column gets 1 and the last column holds the total: x0 + ... + xn-1 =
			// Som.
			for(int i=0;i<(this.AantalKolommen-1);i++)
			{
				v[i]	= 1;
			}

			v[this.AantalKolommen-1]	= Som;

			return VoegVergelijkingToe(v,out Index);
		}

		// Methoden
		public void			Verwijder(int Index)
		{
			// Verwijder een rij
			VerwijderRij(Index);
		}

		/// <summary>
		/// Eliminates on a copy so the stored equations are left unchanged. Every column with no
		/// usable pivot counts as one missing equation, and later pivot rows move up by one.
		/// </summary>
		public int			AantalTeKort()
		{
			// Hoeveel vergelijkingen zijn er te kort om een unieke oplossing te maken

			DhVergelijking		v				= new DhVergelijking(this);
			int					AantalTeKort	= 0;
			
			// Veeg
			for(int i=0;i<(v.AantalKolommen-1);i++)
			{
				// The pivot row is searched from i-AantalTeKort, because skipped columns have not
				// used up a row.
				int	VegenOpRij	= v.ZoekVeegRij(i,i-AantalTeKort);
				if(VegenOpRij >= 0)
				{
					if(VegenOpRij != i - +AantalTeKort)
					{
						v.VerwisselRij(VegenOpRij,i-AantalTeKort);
					}

					for(int j=(i-AantalTeKort+1);j<this.AantalRijen;j++)
					{
						v.Veeg(i,i-AantalTeKort,j);
					}
				}
				else
				{
					// Verhoog aantal te kort
					AantalTeKort++;
				}
			}

			return AantalTeKort;
		}

		public bool	LosOp(out DhVector Oplossing, out int GaatMis)
		{
			GaatMis		= -1;
			Oplossing	= new DhVector();
			
			// Er mogen geen kolommen te kort zijn
			if(AantalRijen < AantalKolommen-1)
			{
				return false;
			}
			
			Oplossing	= new DhVector(AantalKolommen-1);

			// We houden bij welke vergelijkingen er in omstaan, aan het begin zijn dat er alle

			List<int>			VergelijkingsNummer	= new List<int>();
			bool				Vervolg;
			int					Vw;
			double				Oplossingswaarde;

			for(int j=0;j<AantalRijen;j++)
			{
				VergelijkingsNummer.Add(j);
			}

			// Elimination and back-substitution change the stored rows in place, so the system is
			// no longer in its original form after this call.
			for(int i=0;i<(AantalKolommen-1);i++)
			{
				// Vanaf rij i zoeken naar een niet 0 waarde in kolom i
				int			VegenOpRij =ZoekVeegRij(i,i);
				if(VegenOpRij >= 0)
				{
					// Eventueel herschikken
					if(VegenOpRij != i)
					{
						// Verwisselen
						VerwisselRij(VegenOpRij,i);
						int	TmpNr	= VergelijkingsNummer[VegenOpRij];	// Oorspronkelijke nummer van de rijen bijhouden
						VergelijkingsNummer[VegenOpRij]	= VergelijkingsNummer[i];
						VergelijkingsNummer[i]			= TmpNr;
					}
					
					// Veeg
					for(int j=(i+1);j<this.AantalRijen;j++)
					{
						// Veeg rechter rij met linker
						Veeg(i,i,j);
					}
				}
			}

			// Vanaf laatste rij terugbladeren
			for(int i= AantalKolommen-2; i>=0; i--)
			{
				// Als nul, dan gaat deze mis
				if(!GeefOplossing(i,out Oplossingswaarde))
				{
					// On failure, GaatMis is the original number of the equation at that row.
					Oplossing[i]	= Oplossingswaarde;
					GaatMis = VergelijkingsNummer[i];
					return false;
				}
				else
				{
					Oplossing[i]	= Oplossingswaarde;
					// Vul de oplossing in bij de bovenliggende rijen
					for(int j=0;j<i;j++)
					{
						// Moves the known value into the right-hand side of the rows above, so
						// those rows can be solved for their own diagonal.
						VeegOplossing(i,Oplossing[i],j);
					}
				}
			}
			
			// Alleen bij unieke oplossing wordt er gekomen. Controleer of de extra rijen ook kloppen
			// Vermenigvuldig de kolommen vanaf rechts met de overgebleven rijen.

			Vervolg		= true;
			// Rows beyond the number of variables are not used for pivots, but the solution must
			// satisfy them as well.
			Vw			= AantalKolommen-1;

			while(Vervolg && Vw < AantalRijen)
			{
				if(!VoldoetOplossing(Vw,Oplossing))
				{
					Vervolg	= false;
					GaatMis	= VergelijkingsNummer[Vw]; 
				}
				Vw++;
			}

			return Vervolg;
		}


		// Methoden

		private bool		VoegVergelijkingToe(DhVector Vector, out int Index)
		{
			// Eerst controleren op gelijke vergelijking
			Index 	= ZoekVergelijking(Vector);

			// A row with the same coefficients is not added again. It succeeds only if its
			// right-hand side matches within the tolerance; otherwise the two equations
			// contradict.
			if(Index >= 0)
			{
				// Bij een gelijke vergelijking moet ook de waarde gelijk zijn
				if(Math.Abs(Vector[this.AantalKolommen-1] - this[Index][this.AantalKolommen-1]) < DhVector.Tolerantie)
				{
					return true;
				}
				else return false;
			}

			// Voeg een rij toe en laat hem in index terugkomen
			VoegRijToe(Vector);
			Index	= this.AantalRijen-1;

			return true;
		}

		private bool		VoldoetOplossing(int RijNr, DhVector Oplossing)
		{
			// The dot product covers the right-hand side column too, because Oplossing is one
			// element shorter and the loop runs over its length.
			double		opl 	= this[RijNr]*Oplossing;

			if(Math.Abs(opl - this[RijNr][this.AantalKolommen-1]) < DhVector.Tolerantie)
			{
				return true;
			}
		
			return false;
		}

		private void			VeegOplossing(int SpilKolomNr,double Oplossing, int TeVegenRijNr)
		{
			this[TeVegenRijNr][AantalKolommen-1] = this[TeVegenRijNr][AantalKolommen-1] - (this[TeVegenRijNr][SpilKolomNr] * Oplossing);
			this[TeVegenRijNr][SpilKolomNr] = 0;
		}

		private bool		GeefOplossing(int KolomNr, out double Oplossing)
		{
			Oplossing	= 0;

			// A zero on the diagonal means the system gives this variable no unique value.
			if(Math.Abs(this[KolomNr][KolomNr]) < DhVector.Tolerantie) 
			{
				return false;
			}
			
			if(!this[KolomNr].IsOplossingsVector(KolomNr)) throw new Exception("Geen oplossingsvector");
			Oplossing	= this[KolomNr][AantalKolommen-1]/this[KolomNr][KolomNr];

			return true;
		}

		private int			ZoekVeegRij(int KolomNr, int VanafRij)
		{
			// Zoek vanaf rij de eerste boven nul positie
			bool			Gevonden		= false;
			int				i				= VanafRij;
		
			while(i<AantalRijen && !Gevonden)
			{
				// Entries within the tolerance are treated as zero and are not used as pivots.
				if(Math.Abs(this[i][KolomNr]) > DhVector.Tolerantie)
				{
					Gevonden	= true;
				}
				else
				{
					// Volgende
					i++;
				}
			}
		
			if(Gevonden)
			{
				return i;
			}
			else 
			{
				
				return -1;
			}
		}

		private int					ZoekVergelijking(DhVector Vector)
		{
			// Zoek een rij met dezelfde coefficienten
			int				i				= 0;
			bool			Gevonden		= false;
		
			while(i<AantalRijen && !Gevonden)
			{
				// Compares the coefficients only, leaving out the right-hand side column.
				if(Vector.Vergelijk(this[i],0,this.AantalKolommen-2) == 0)
				{
					Gevonden	= true;
				}
				else
				{
					// Volgende
					i++;
				}
		
			}
		
			if(Gevonden)
			{
				return i;
			}
			else 
			{
				
				return -1;
			}
		}
		
	}
	
}
