/*
 * Holds exactly one of two values, a left or a right, created only through Left and Right. FMap
 * transforms a right value and passes a left one on unchanged, while Do and Or run the matching
 * callback, with Or returning its result.
 */
using System;
using System.Diagnostics;

namespace WoningGenerator
{
    [DebuggerDisplay("{Debug}")]
    public class Either<L, R>
    {
        public bool IsLeft { get; private set; }
        public bool IsRight { get { return !IsLeft; } }

        private L mLeft;
        private R mRight;

        private string Debug
        {
            get
            {
                if(IsLeft)
                {
                    return "Left: " + mLeft.ToString();
                }
                else
                {
                    return "Right: " + mRight.ToString();
                }
            }
        }

        private Either() { }

        public static Either<L, R> Left(L left)
        {
            return new Either<L, R>() { mLeft = left, IsLeft = true };
        }

        public static Either<L, R> Right(R right)
        {
            return new Either<L, R>() { mRight = right, IsLeft = false };
        }

        /// <summary>
        /// Example: Right(2).FMap(x =&gt; x * 3) gives Right(6), while Left(e).FMap(...) gives
        /// Left(e) without calling func.
        /// </summary>
        public Either<L, T> FMap<T>(Func<R, T> func)
        {
            return IsLeft ? Either<L, T>.Left(mLeft) : Either<L, T>.Right(func(mRight));
        }

        public void Do(Action<L> ifLeft, Action<R> ifRight)
        {
            if(IsLeft)
            {
                ifLeft(mLeft);
            }
            else
            {
                ifRight(mRight);
            }
        }

        public T Or<T>(Func<L, T> ifLeft, Func<R, T> ifRight)
        {
            return IsLeft ? ifLeft(mLeft) : ifRight(mRight);
        }
    }
}
