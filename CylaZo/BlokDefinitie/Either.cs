using System;
using System.Diagnostics;
namespace CylaZo.BlokDefinitie
{
    /// <summary>
    /// Class <see cref="Either{L, R}"/> represents an object that is either of type "L" or of type
    /// "R"
    /// </summary>
    /// <typeparam name="L">Generic type of left object</typeparam>
    /// <typeparam name="R">Generic type of right object</typeparam>
    [DebuggerDisplay("{Debug}") ]
    public class Either<L, R>
    {
        private L mLeft;

        private R mRight;

        /// <summary>
        /// Gets a value indicating whether this instance is left.
        /// </summary>
        /// <value><c>true</c> if this instance is left; otherwise, <c>false</c>.</value>
        public bool IsLeft
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is right.
        /// </summary>
        /// <value><c>true</c> if this instance is right; otherwise, <c>false</c>.</value>
        public bool IsRight
        {
            get
            {
                return !IsLeft;
            }
        }

        internal string Debug
        {
            get
            {
                if(IsLeft)
                {
                    // Throws NullReferenceException when the held left value is null, which breaks
                    // the debugger display.
                    return "Left: " + mLeft.ToString();
                }

                return "Right: " + mRight.ToString();
            }
        }


        /// <summary>
        /// Private so instances only come from Left or Right, which always set IsLeft to match the
        /// stored value.
        /// </summary>
        private Either()
        {
        }

        /// <summary>
        /// Create a <see cref="Either{L, R}"/> object that represents a left value 
        /// </summary>
        /// <param name="left">left value</param>
        /// <returns>New <see cref="Either{L, R}"/> object of type left</returns>
        public static Either<L,R> Left(L left)
        {
            return new Either<L, R>() { mLeft = left, IsLeft = true };
        }


        /// <summary>
        /// Create a <see cref="Either{L, R}"/> object that represents a right value 
        /// </summary>
        /// <param name="right">right value</param>
        /// <returns>New <see cref="Either{L, R}"/> object of type right</returns>
        public static Either<L, R> Right(R right)
        {
            // IsLeft is already false by default; setting it keeps both factories symmetric.
            return new Either<L, R>() { mRight = right, IsLeft = false };
        }


        /// <summary>
        /// Transform or Map an Either
        /// </summary>
        /// <typeparam name="T">Result type</typeparam>
        /// <param name="func">function to use to transform the Either. In case of an left Either, this function isn't called </param>
        public Either<L, T> FMap<T>(Func<R, T> func)
        {
            // A left value passes through unchanged and func is never called, so errors propagate
            // without mapping.
            if (IsLeft)
            {
                return Either<L, T>.Left(mLeft);
            }

            return Either<L, T>.Right(func(mRight));
        }


        /// <summary>
        /// Exactly one of the two actions runs; neither is checked for null, so the one chosen must
        /// be non-null.
        /// </summary>
        public void Do(Action<L> ifLeft, Action<R> ifRight)
        {
            if (IsLeft)
            {
                ifLeft(mLeft);
                return;
            }

            ifRight(mRight);
            return;
        }


        /// <summary>
        /// Collapses both cases into one result type; only the branch matching IsLeft is invoked.
        /// </summary>
        public T Or<T>(Func<L, T> ifLeft, Func<R,T> ifRight)
        {
            if(IsLeft)
            {
                return ifLeft(mLeft);
            }

            return ifRight(mRight);
        }

    }
}
