// Stand-in for the start-argument struct (LocalAnchorTaf.AnchorStartArgs) that the starting process encodes.
using System.Collections.Generic;
using Wup;

namespace LocalAnchorTaf
{
    public class AnchorStartArgs : TarsStruct
    {
        public long lUid;
        public string sUa = "";
        public int iTokenType;
        public string sToken = "";
        public string sPipe = "";
        public string sSignalType = "";

        public override void ReadFrom(IReadOnlyDictionary<int, object> fields)
        {
            lUid = Long(fields, 0);
            sUa = Str(fields, 1);
            iTokenType = (int)Long(fields, 2);
            sToken = Str(fields, 3);
            sPipe = Str(fields, 4);
            sSignalType = Str(fields, 5);
        }
    }
}
