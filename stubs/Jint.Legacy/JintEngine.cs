// Stand-in for the old Jint 0.9 class Jint.JintEngine (outside code that cannot be had here).
// The core's JavaScript scripts and "js:" field filters were written for that API. This shim hands
// the work on to the Jint 2.10.4 package (Jint.Engine) and keeps the old behaviour the core needs:
// - SetParameter sets a global that stays visible across later Run calls on the same engine;
// - Run returns the script's value as a plain .NET object (string, double, bool, DateTime, null...);
// - a top-level "return <expr>;" (allowed by Jint 0.9) ends the script and gives its value.
using System;
using Jint.Parser;

namespace Jint
{
    public class JintEngine
    {
        private readonly Engine _engine = new Engine();

        public JintEngine SetParameter(string name, string value)
        {
            _engine.SetValue(name, value);
            return this;
        }

        public JintEngine SetParameter(string name, int value)
        {
            _engine.SetValue(name, (double)value);
            return this;
        }

        public JintEngine SetParameter(string name, double value)
        {
            _engine.SetValue(name, value);
            return this;
        }

        public JintEngine SetParameter(string name, bool value)
        {
            _engine.SetValue(name, value);
            return this;
        }

        public JintEngine SetParameter(string name, DateTime value)
        {
            _engine.SetValue(name, (object)value);
            return this;
        }

        public JintEngine SetParameter(string name, object value)
        {
            _engine.SetValue(name, value);
            return this;
        }

        /// <summary>
        /// Jint 0.9 ran scripts under a restricted permission set unless this was called. The
        /// current engine has no such sandbox, so there is nothing to switch off.
        /// </summary>
        public JintEngine DisableSecurity()
        {
            return this;
        }

        /// <summary>
        /// Runs the script in the engine's global scope and returns its value: the value of a
        /// top-level return, else the completion value of the last statement.
        /// </summary>
        public object Run(string script)
        {
            try
            {
                _engine.Execute(script);
            }
            catch (ParserException ex)
            {
                if (ex.Message.IndexOf("Illegal return", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    throw;
                }
                // Tolerant parsing accepts a return outside a function; running it ends the
                // program with the returned value, and top-level vars stay global as in Jint 0.9.
                _engine.Execute(script, new ParserOptions { Tolerant = true });
            }
            return _engine.GetCompletionValue().ToObject();
        }
    }
}
