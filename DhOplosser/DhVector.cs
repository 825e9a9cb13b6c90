/*
 * Fixed-length vector of doubles for the solvers, with elementwise sum and difference, scaling, a
 * dot product and comparisons that treat differences up to the shared static tolerance of 0.01 as
 * equal. The length is set once at construction, and every operator sizes its result from its left
 * operand.
 */
using System;
using LorsaLin;

namespace DhOplosser
{
	// Klasse voor het bijhouden van een vector
	public class DhVector
	{
		private double[]			mWaarden;		// Waarden van de vector
		private int					mAantal;		// Aantal elementen in de vector
		// Door redenen van snelheid is het aantal elementen voor dit object niet dynamisch.
		private static double		mTolerantie	= 0.01;

		// Constructor
		public DhVector()
		{
			mWaarden	= null;
			mAantal		= 0;
		}

		/// <summary>
		/// Copies the values into a new array, so later changes to the copy leave the source
		/// untouched.
		/// </summary>
		internal DhVector(DhVector bron)
		{
			mAantal		= bron.mAantal;
			mWaarden	= new double[mAantal];

			for(int j=0;j<mAantal;j++)
			{
				mWaarden[j]	= bron.mWaarden[j];
			}
		}

		public DhVector(int aantal)
		{
			mAantal		= aantal;
			mWaarden	= new double[mAantal];

			for(int j=0;j<mAantal;j++)
			{
				mWaarden[j]	= 0;
			}
		}
	
		// Eigenschap

		public double	this[int i]
		{
			get
			{
				return mWaarden[i];
			}
			set
			{
				mWaarden[i]	= value;
			}
		}

		public int		Aantal
		{
			get
			{
				return mAantal;
			}
		}

		public static double	Tolerantie
		{
			get
			{
				return mTolerantie;
			}
		}

		// Operatoren

		public static DhVector operator -(DhVector v1, DhVector v2)
		{
			DhVector		v3	= new DhVector(v1.mAantal);

			for(int i=0;i<v1.mAantal;i++)
			{
				v3[i]	= v1[i] - v2[i];
			}
			
			return v3;
		}
		
		public static DhVector operator *(DhVector vect, double Factor)
		{
			DhVector		v	= new DhVector(vect.mAantal);

			for(int i=0;i<vect.mAantal;i++)
			{
				v[i]	= vect[i] * Factor;
			}
			
			return v;
		}

		/// <summary>
		/// Loops over Bron's length, so a shorter Bron leaves the extra elements of vect out:
		/// (1,2,9)*(3,4) gives 11.
		/// </summary>
		public static double operator *(DhVector vect,DhVector Bron)
		{
			double	Som	= 0;

			for(long i=0;i<Bron.mAantal;i++)
			{
				Som	+= Bron.mWaarden[i] * vect.mWaarden[i];
			}
			return Som;
		}

		public static DhVector operator +(DhVector v1,DhVector v2)
		{
			DhVector		v3	= new DhVector(v1.mAantal);

			for(int i=0;i<v1.mAantal;i++)
			{
				v3[i]	= v1[i] + v2[i];
			}
			
			return v3;
		}

		// Methoden

		public int			Vergelijk(DhVector Bron, int Van, int TotEnMet)
		{
			// Scans Van through TotEnMet inclusive and stops at the first index differing by more
			// than the tolerance; returns -1 if Bron is larger there, 1 if smaller, and 0 if none
			// differ.
			int		Verschil		= 0;
			int		j				= Van;

			while(Verschil == 0 && j<=TotEnMet)
			{
				if(Math.Abs(Bron.mWaarden[j] - this.mWaarden[j]) > mTolerantie)
				{
					if(Bron.mWaarden[j] > this.mWaarden[j])
					{
						Verschil		= -1;
					}
					else
					{
						Verschil		= 1;
					}
				}
				else
				{
					j++;
				}
			}

			return Verschil;
		}
		
		public bool			IsOplossingsVector(int Index)
		{
			// True only when element Index exceeds the tolerance and all others are within it,
			// ignoring the last element.
			if(Math.Abs(mWaarden[Index]) < mTolerantie) return false;

			for(long i=0;i<(mAantal-1);i++)
			{
				if(i != Index)
				{
					if(Math.Abs(mWaarden[i]) > mTolerantie) return false;
				}
			}
			return true;
		}
		
	}
}
