/*
 * Attribute carrying one result-type string, stored unchanged by the constructor and returned by
 * ResultType.
 */
using System;

namespace Pelsara.Mirage {
    public class GameResultTypeForSerializedTypeAttribute : Attribute {
        private string resultType;

        public GameResultTypeForSerializedTypeAttribute(string resultType) {
            this.resultType = resultType;
        }

        public string ResultType {
            get {
                return this.resultType;
            }
        }
    }
}
