/*
 * Binds text labels in a scene tree to named variables, so that setting a variable rewrites every
 * label whose text mentions it. Subscribe walks the tree recursively, wraps each text label,
 * extracts its {placeholder} tokens and keeps its current text as that label's format. Set stores
 * a value, then re-evaluates the format of each dependent label against all current values.
 * Placeholders that have no value stay as their literal token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtero.Scene.V2;

namespace SOLMETOR.Resources.Core
{
    public class Model
    {
        /// <summary>
        /// Puts both label kinds behind one Text property through captured delegates. Instances
        /// compare by reference, so each wrapper is a distinct dictionary key.
        /// </summary>
        private class TextContainer
        {
            private readonly Action<string> _setter;
            private readonly Func<string> _getter;

            public TextContainer(MultilineTextRendererSceneObject label)
            {
                _setter = str => label.Text = str;
                _getter = () => label.Text;
            }

            public TextContainer(TextRendererSceneObject label)
            {
                _setter = str => label.Text = str;
                _getter = () => label.Text;
            }

            public string Text
            {
                get { return _getter.Invoke(); }
                set { _setter.Invoke(value); }
            }
        }

        private readonly Dictionary<string, string> _variableValues = new Dictionary<string, string>();
        /// <summary>
        /// Maps a token, braces included, to every label that uses it.
        /// </summary>
        private readonly Dictionary<string, List<TextContainer>> _dependedObjects = new Dictionary<string, List<TextContainer>>();
        /// <summary>
        /// Maps each label to its original format text and the tokens found in it.
        /// </summary>
        private readonly Dictionary<TextContainer, KeyValuePair<string, List<string>>> _textObjectFormats = new Dictionary<TextContainer, KeyValuePair<string, List<string>>>();

        protected Model(SceneObject sceneObject)
        {
            Subscribe(sceneObject);
        }

        public void Subscribe(SceneObject sceneObject)
        {
            // Labels without placeholders are dropped. Broken brackets in a label's text make
            // ExtractVariables throw, which aborts Subscribe.
            var r =
                sceneObject.Children.OfType<TextRendererSceneObject>()
                    .Select(x => new TextContainer(x))
                    .Union(sceneObject.Children.OfType<MultilineTextRendererSceneObject>()
                        .Select(x => new TextContainer(x)))
                    .Select(x => new
                    {
                        Object = x,
                        Variables = EvaluateHelper.ExtractVariables(x.Text)
                    })
                    .Where(x => x.Variables.Count > 0);

            foreach (var o in r)
            {
                var tmpObject = o.Object;
                var variables = o.Variables.ToList();
                foreach (var variable in variables)
                {
                    if (!_dependedObjects.ContainsKey(variable))
                    {
                        _dependedObjects[variable] = new List<TextContainer>();
                    }

                    _dependedObjects[variable].Add(tmpObject);
                }

                // The label's current text becomes its format, so later Set calls always evaluate
                // from the untouched template. Subscribing after values have replaced the
                // placeholders would find no tokens.
                _textObjectFormats[tmpObject] = new KeyValuePair<string, List<string>>(tmpObject.Text, variables);
            }

            // Recursion into every child scene object lets the constructor's single call cover the
            // whole tree.
            foreach (var obj in sceneObject.Children.OfType<SceneObject>())
            {
                Subscribe(obj);
            }
        }

        protected string Get(string variable)
        {
            string result;
            if (_variableValues.TryGetValue(variable, out result))
            {
                return result;
            }

            // An unset variable returns its own name, e.g. Get("{coins}") gives "{coins}".
            return variable.ToString();
        }

        protected T Get<T>(string variable)
        {
            // The cast goes through object, so it succeeds only when T is string or object. Any
            // other T throws InvalidCastException.
            return (T)(object)Get(variable);
        }

        protected void Set(string variable, string value)
        {
            _variableValues[variable] = value;
            UpdateDependedOn(variable);
        }

        protected void Set<T>(string variable, T value)
        {
            // A null value is stored as null. string.Replace with a null replacement removes the
            // token from the label.
            Set(variable, value?.ToString());
        }

        private void UpdateDependedOn(string variable)
        {
            if (!_dependedObjects.ContainsKey(variable))
            {
                return;
            }

            foreach (TextContainer textObject in _dependedObjects[variable])
            {
                // For the format "Coins: {c} / {m}" with only {c} set to "5", the values map {c}
                // to "5" and {m} to "{m}", giving "Coins: 5 / {m}".
                var textObjectFormat = _textObjectFormats[textObject];

                //and substitute values from it
                Dictionary<string, string> values = textObjectFormat.Value.ToDictionary(x => x.ToString(),
                    x => _variableValues.ContainsKey(x) ? _variableValues[x] : x.ToString());
                textObject.Text = EvaluateHelper.Evaluate(textObjectFormat.Key, values);
            }
        }
    }
}
