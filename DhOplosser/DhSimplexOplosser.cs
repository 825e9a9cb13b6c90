using LorsaLin;

namespace DhOplosser
{
	// Klasse voor het bijhouden en oplossen van rekenproblemen
	public class DhSimplexOplosser:DhMatrix
	{
		private int			mAantalVariabelen;		// Het aantal variabelen in het probleem
		
		// Constructor

		public DhSimplexOplosser(int _AantalVariabelen)
		{
			// Row 0 is reserved for the objective; constraint rows follow from row 1, and every
			// row has one extra column holding the right-hand side.
			mAantalVariabelen		= _AantalVariabelen;
			DhVector	v	       	= new DhVector(mAantalVariabelen+1);
			VoegRijToe(v);
		}

		public void		ZetDoelFunctie(DhVector DoelVector)
		{
			// The objective must have exactly one coefficient per variable; any other length
			// throws.
			if(DoelVector.Aantal != mAantalVariabelen) throw new DhException("Doelfunctie in DhSimplexOplosser heeft niet genoeg variabelen");

			for(int i=0;i<DoelVector.Aantal;i++)
			{
				this[0][i] = DoelVector[i];
			}

		}

		public void		VoegVoorwaardeToe(DhVector Voorwaarde, double Maximum)
		{
			if(Voorwaarde.Aantal != mAantalVariabelen) throw new DhException("Voorwaarde in DhSimplexOplosser heeft niet genoeg variabelen");

			DhVector			v	= new DhVector(mAantalVariabelen+1);

			for(int i=0;i<Voorwaarde.Aantal;i++)
			{
				v[i]	= Voorwaarde[i];
			}

			// The last column holds the upper bound, so each row reads as a sum of coefficients
			// times variables that is at most Maximum.
			v[mAantalVariabelen]	= Maximum;
			VoegRijToe(v);
		}

		public bool LosOp(out DhVector OplossingWaarden)
		{
			// The tableau is built fresh on each call, so the stored rows stay unchanged and LosOp
			// can be run again.
			DhMatrix		m		       	= MaakTableau();

			while(!IsOptimaal(m))
			{
				int	Spilkolom	= ZoekSpilKolom(m);
				int	Spilrij		= ZoekSpilRij(m,Spilkolom);

				if(Spilrij < 0)
				{
					OplossingWaarden	= new DhVector(mAantalVariabelen);
					return false;
				}

				for(int i=0;i<m.AantalRijen;i++)
				{
					if(i == Spilrij)
					{
						// Dividing the pivot row by its pivot entry makes that entry 1, so the
						// other rows can be eliminated against it.
						double	Factor	= 1/m[Spilrij][Spilkolom];
						m[i]	=	m[i] * Factor;
					}
					else
					{
						m.Veeg(Spilkolom,Spilrij,i);
					}
				}
			}
	
	
			// Maak oplossingsvector
			OplossingWaarden		= new DhVector(mAantalVariabelen);

			// Variables whose column is not a unit column are non-basic and keep the value 0 from
			// the new vector.
			for(int i=0;i<mAantalVariabelen;i++)
			{
				int	EenheidsKolom	= m.IsEenheidsKolom(i);

				if(EenheidsKolom >= 0)
				{
					// Basisvariabele: waarde staat in de laatste kolom
					int	LaatsteKolom			= m.AantalKolommen - 1;
					OplossingWaarden[i]	= m[EenheidsKolom][LaatsteKolom];
				}

			}

			return true;
		}

		// Method

		private DhMatrix			MaakTableau()
		{
			// Maak tableau matrix

			int		AantalVoorwaarden		= AantalRijen-1;
			// Example: 2 variables and 3 constraints give 2 + 3 + 1 = 6 columns, one slack column
			// per constraint.
			DhMatrix	r				= new DhMatrix(mAantalVariabelen + AantalVoorwaarden + 1);	// Aantal variabelen + aanvulvariabelen + oplossing
		       
			// Bouw eerst de doelfunctie
			DhVector	v	= new DhVector(r.AantalKolommen);

			for(int i=0;i<mAantalVariabelen;i++)
			{
				// The objective coefficients are negated, so a negative entry in row 0 means that
				// raising that variable still increases the objective.
				v[i]	= -this[0][i];
			}
			
			v[r.AantalKolommen-1]	= this[0][mAantalVariabelen];		// Oplossingsvector
			r.VoegRijToe(v);

			// Bouw nu de rest
			for(int i=1;i<AantalRijen;i++)
			{
				DhVector	v1	= new DhVector(r.AantalKolommen);

				for(int j=0;j<mAantalVariabelen;j++)
				{
					v1[j] = this[i][j];
				}
				// Constraint row i gets its own slack column at mAantalVariabelen+i-1, which makes
				// the slack columns an identity block to start from.
				v1[mAantalVariabelen+i-1]		= 1;		// Eeenheidsrij
				v1[r.AantalKolommen-1]			= this[i][mAantalVariabelen];		// Oplossingsvector
				r.VoegRijToe(v1);
			}
			return r;
		}

		private bool				IsOptimaal(DhMatrix TableauMatrix)
		{
			for(int i=0;i<TableauMatrix.AantalKolommen-1;i++)
			{
				// Entries down to minus the tolerance count as zero, so small rounding errors do
				// not force another pivot.
				if(TableauMatrix[0][i] < -DhVector.Tolerantie) return false;
			}

			return true;
		}

		private int					ZoekSpilKolom(DhMatrix TableauMatrix)
		{
			double	Grootste = TableauMatrix[0][0];
			int		Kolom	= 0;

			// Picks the most negative entry in row 0; the last column is excluded because it holds
			// the objective value.
			for(int i=1;i<(TableauMatrix.AantalKolommen-1);i++)
			{
				if(TableauMatrix[0][i] < Grootste)
				{
					Kolom	= i;
					Grootste	= TableauMatrix[0][i];
				}
			}
			return Kolom;
		}

		private int					ZoekSpilRij(DhMatrix TableauMatrix,int SpilKolom)
		{
			// Deel de rechter kolom door de ingang
			double	Kleinste	= 0;
			int		Rij			= -1;

			for(int i=1;i<TableauMatrix.AantalRijen;i++)
			{
				// Minimum ratio test: right-hand side divided by the pivot column entry. Only
				// rows with a positive pivot column entry and a non-negative ratio are considered.
				double	Teken		= TableauMatrix[i][TableauMatrix.AantalKolommen-1]/TableauMatrix[i][SpilKolom];

				if(TableauMatrix[i][SpilKolom] > DhVector.Tolerantie && Teken >= 0)
				{
					if(Rij == -1 || Teken < Kleinste)
					{
						Rij		= i;
						Kleinste		= Teken;
					}
				}
			}

			// Returns -1 when no row has a positive pivot column entry.
			return Rij;
		}
	}
}
