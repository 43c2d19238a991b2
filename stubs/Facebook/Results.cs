// Stand-in for the Facebook SDK for Unity (Facebook.Unity): the results handed to login and graph
// callbacks, each a dictionary of the answer (and, for a picture, its texture); a login tells
// whether it was cancelled.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface ILoginResult
    {
        IDictionary<string, object> ResultDictionary { get; }

        bool Cancelled { get; }

        string Error { get; }
    }

    public interface IGraphResult
    {
        IDictionary<string, object> ResultDictionary { get; }

        UnityEngine.Texture2D Texture { get; }
    }

    internal class Result : ILoginResult, IGraphResult
    {
        public Result(IDictionary<string, object> resultDictionary, UnityEngine.Texture2D texture)
        {
            ResultDictionary = resultDictionary;
            Texture = texture;
        }

        public IDictionary<string, object> ResultDictionary { get; private set; }

        public UnityEngine.Texture2D Texture { get; private set; }

        public bool Cancelled
        {
            get { return ResultDictionary.ContainsKey("cancelled"); }
        }

        // The stand-in has no network, so nothing fails.
        public string Error
        {
            get { return null; }
        }
    }
}
