// Stand-in for the PlayFab SDK for Unity (PlayFab): the error handed to error callbacks.
using System.Collections.Generic;

namespace PlayFab
{
    public class PlayFabError
    {
        public string ErrorMessage;

        public Dictionary<string, List<string>> ErrorDetails;

        public string GenerateErrorReport()
        {
            string report = ErrorMessage;
            if (ErrorDetails != null)
            {
                foreach (KeyValuePair<string, List<string>> detail in ErrorDetails)
                {
                    report += "\n" + detail.Key + ": " + string.Join(", ", detail.Value);
                }
            }
            return report;
        }
    }
}
