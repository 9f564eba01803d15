/*
 * A fluent switch built from chained calls on one mutable instance. Case tests a predicate against
 * the stored value and arms the following Execute. Execute runs its action only when armed, and
 * Break disarms it. Default arms only if no earlier Execute ran an action.
 */
using System;
using System.Linq.Expressions;

namespace Cyravex.Linq
{
    public class Switch<T> : ISwitchStatement<T>, ISwitchCase<T>, ISwitchCaseStatement<T>, ISwitchBreakStatement<T>
    {
        private readonly T _discriminator;
        private bool _caseExecuted;
        private bool _validCase;

        private Switch(T discriminator)
        {
            _discriminator = discriminator;
        }

        public static ISwitchStatement<T> Create(T discriminator)
        {
            return new Switch<T>(discriminator);
        }

        public ISwitchStatement<T> Break()
        {
            _validCase = false;
            return this;
        }

        public ISwitchCaseStatement<T> Case(Expression<Func<T, bool>> predicate)
        {
            // The predicate is compiled on every call. A false result never disarms an earlier
            // match, so without Break the next case's action also runs.
            if (predicate.Compile()
                    .Invoke(_discriminator))
            {
                _validCase = true;
            }
            return this;
        }

        public ISwitchCaseStatement<T> Default()
        {
            if (!_caseExecuted)
            {
                _validCase = true;
            }
            return this;
        }

        public ISwitchBreakStatement<T> Execute(Action action)
        {
            if (_validCase)
            {
                _caseExecuted = true;
                action();
            }
            return this;
        }

        public ISwitchBreakStatement<T> Execute(Action<T> action)
        {
            if (_validCase)
            {
                _caseExecuted = true;
                action(_discriminator);
            }
            return this;
        }
    }
}
