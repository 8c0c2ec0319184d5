/*
 * Parses pieces of message text into tag objects that either change the display or supply text.
 * TagFactory picks a tag class by matching the lowercased piece against each tag name, then passes
 * the original piece to SetData. AbstractTag splits that piece on ':' into a name and arguments.
 * Execute runs later against a DisplayManager; effect tags return an empty string, while BrTag and
 * NotTag return text to show.
 */
namespace Scramble.Game.TalkEngine.Tag {
    public abstract class AbstractTag {
        public virtual void SetData(string data) {
            // Example: "motion:nod:hero" becomes ["motion", "nod", "hero"], so arguments start at
            // index 1.
            SetData(data.Split(':'));
        }
        protected virtual void SetData(string[] data) {
        }

        /// <summary>
        /// タグ実行
        /// </summary>
        /// <returns>表示するテキスト</returns>
        public virtual string Execute(DisplayManager disp) {
            // Null means no text. Subclasses return an empty string when they only act on the
            // display.
            return null;
        }
    }
}
namespace Scramble.Game.TalkEngine {
    using Scramble.Game.TalkEngine.Tag;
    public class TagFactory {
        public static AbstractTag GetTag(string data) {
            AbstractTag instance = CreateTagInstance(data);
            if (instance == null) {
                return null;
            }
            instance.SetData(data);

            return instance;
        }
        private static AbstractTag CreateTagInstance(string data) {
            // Empty pieces, such as those the splitter in TextManager leaves between adjacent
            // brackets, produce no tag.
            if (data == null || string.Empty == data) {
                return null;
            }
            // Lowercasing is only for matching. SetData still gets the original text, so arguments
            // keep their case.
            string str = data.ToLower();
            // Matches the lowercase text when it is exactly a tag name or a tag name followed by ':'.
            if (IsTagName(str, BrTag.TAG_NAME)) {
                return new BrTag();
            }
            if (IsTagName(str, ColorTag.TAG_NAME)) {
                return new ColorTag();
            }
            if (IsTagName(str, WaitTag.TAG_NAME)) {
                return new WaitTag();
            }
            if (IsTagName(str, MouthTag.TAG_NAME)) {
                return new MouthTag();
            }
            if (IsTagName(str, MotionTag.TAG_NAME)) {
                return new MotionTag();
            }
            if (IsTagName(str, FaceTag.TAG_NAME)) {
                return new FaceTag();
            }
            // Any other non-empty piece is plain text. Brackets are already stripped by this
            // point, so a text piece that matches a tag name also becomes that tag.
            return new NotTag();
        }
        private static bool IsTagName(string str, string name) {
            return str == name || str.IndexOf(name + ":") == 0;
        }
    }
}
namespace Scramble.Game.TalkEngine.Tag {
    using Scramble.Game.TalkEngine.Const;
    public class BrTag : AbstractTag {
        public const string TAG_NAME = "br";
        /// <summary>
        /// Overrides the string form to skip splitting, because this tag takes no arguments.
        /// </summary>
        public override void SetData(string data) {
        }
        public override string Execute(DisplayManager disp) {
            return "\n";
        }
    }
    public class ColorTag : AbstractTag {
        public const string TAG_NAME = "color";
        private string m_color;
        protected override void SetData(string[] data) {
            // With no argument the color is null, and that null is passed to changeColor as it is.
            m_color = (1 < data.Length) ? data[1] : null;
        }
        public override string Execute(DisplayManager disp) {
            // 色設定
            disp.window.message.changeColor(m_color);
            return string.Empty;
        }
    }
    public class WaitTag : AbstractTag {
        public const string TAG_NAME = "wait";
        private float m_timeMsec;
        protected override void SetData(string[] data) {
            string arg;
            if (data.Length == 1) {
                // 時間指定なし
                arg = "100";
            }
            else {
                arg = data[1];
            }
            // Invariant culture keeps '.' as the decimal separator on every device, and a
            // non-numeric argument throws FormatException. Example: "wait:250" stores 250, and a
            // plain "wait" stores 100.
            m_timeMsec = float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture);
        }
        public override string Execute(DisplayManager disp) {
            // 待ち時間を設定
            disp.window.message.Wait(m_timeMsec);
            return string.Empty;
        }
    }
    public class MouthTag : AbstractTag {
        public const string TAG_NAME = "mouth";
        private bool m_isMouthMove;
        protected override void SetData(string[] data) {
            if (data.Length == 1) {
                // 引数なしは有効の意味とする
                m_isMouthMove = true;
            }
            else {
                m_isMouthMove = BoolConst.ToBool(data[1]);
            }
        }
        public override string Execute(DisplayManager disp) {
            // 口パク状態を設定
            disp.window.message.ChangeMouthMove(m_isMouthMove);
            return string.Empty;
        }
    }
    public class MotionTag : AbstractTag {
        public const string TAG_NAME = "motion";
        private string m_motion;
        private string m_target;
        protected override void SetData(string[] data) {
            m_motion = (1 < data.Length) ? data[1] : string.Empty;
            // Missing pieces become empty strings, so m_target is never null after SetData.
            m_target = (2 < data.Length) ? data[2] : string.Empty;
        }
        /// <summary>
        /// Without a target, the speaker of the current window moves, so a current window with a
        /// speaker must exist. With a target, the named actor from the actor layer moves.
        /// </summary>
        public override string Execute(DisplayManager disp) {
            // モーション設定
            if (m_target == null || string.Empty == m_target) {
                // 対象指定されていない場合、話者のモーション
                disp.window.message.speaker.StartBodyMotion(m_motion);
            }
            else {
                disp.actorLayer.GetActor(m_target).StartBodyMotion(m_motion);
            }
            return string.Empty;
        }
    }
    public class FaceTag : AbstractTag {
        public const string TAG_NAME = "face";
        private string m_motion;
        private string m_target;
        protected override void SetData(string[] data) {
            m_motion = (1 < data.Length) ? data[1] : string.Empty;
            m_target = (2 < data.Length) ? data[2] : string.Empty;
        }
        /// <summary>
        /// Uses the same target rule as MotionTag, but starts a face motion.
        /// </summary>
        public override string Execute(DisplayManager disp) {
            // 表情設定
            if (m_target == null || string.Empty == m_target) {
                // 対象指定されていない場合、話者の表情
                disp.window.message.speaker.StartFaceMotion(m_motion);

            }
            else {
                disp.actorLayer.GetActor(m_target).StartFaceMotion(m_motion);
            }
            return string.Empty;
        }
    }
    public class NotTag : AbstractTag {
        private string m_text;
        /// <summary>
        /// Overrides the string form so the text keeps any ':' unsplit.
        /// </summary>
        public override void SetData(string data) {
            m_text = data;
        }
        public override string Execute(DisplayManager disp) {
            // Substitution happens on each Execute, using the name read in DisplayManager.Start.
            return m_text.Replace( "$name", disp.userName );
        }
    }
}
