/*
 * Immutable snapshot of the ten session tracking values, built from incoming data or by callers,
 * with a flag computed once that tells whether every value is null or empty.
 */
namespace BRITEVEX.Shared.Analytics.SessionTracking {
    public class SessionTrackingInfo {
        /// <summary>
        /// Made by the private constructor, so all fields are null and IsAllEmpty keeps its default
        /// false; RemoveParams passes it with isRemove set, so that flag is not read there.
        /// </summary>
        public static readonly SessionTrackingInfo Empty = new SessionTrackingInfo();

        public readonly string Ch;

        public readonly string Src;

        public readonly string Cmp;

        public readonly string Afp;

        public readonly string Crt;

        public readonly string P1;

        public readonly string P2;

        public readonly string P3;

        public readonly string Link;

        public readonly string LinkType;

        public readonly bool IsAllEmpty;

        private SessionTrackingInfo() {
        }

        public SessionTrackingInfo(
            string ch, string src, string cmp, string afp, string crt, 
            string p1, string p2, string p3, string link, string linkType) {
            this.Ch = ch;
            this.Src = src;
            this.Cmp = cmp;
            this.Afp = afp;
            this.Crt = crt;

            this.P1 = p1;
            this.P2 = p2;
            this.P3 = p3;

            this.Link = link;
            this.LinkType = linkType;

            // Computed once here; every field is readonly, so the flag cannot go stale.
            this.IsAllEmpty = this.CheckIsAllEmpty();
        }

        /// <summary>
        /// Uses IsNullOrEmpty, so a whitespace-only value counts as set.
        /// </summary>
        private bool CheckIsAllEmpty() {
            return string.IsNullOrEmpty(this.Ch)
                   && string.IsNullOrEmpty(this.Src)
                   && string.IsNullOrEmpty(this.Cmp)
                   && string.IsNullOrEmpty(this.Afp)
                   && string.IsNullOrEmpty(this.Crt)
                   && string.IsNullOrEmpty(this.P1)
                   && string.IsNullOrEmpty(this.P2)
                   && string.IsNullOrEmpty(this.P3)
                   && string.IsNullOrEmpty(this.Link)
                   && string.IsNullOrEmpty(this.LinkType);
        }
    }
}
