/*
 * Provides a base resource class whose SetData does nothing, and a factory that turns script rows
 * into commands. Only the command name "Label" is recognised; any other name yields null without
 * calling SetData.
 */
namespace Scramble.Game.TalkEngine.Res {
    using Scramble.Game.TalkEngine.Data;
    public abstract class AbstractResource {
        public virtual void SetData(ResourceData data) {
        }
    }
}
namespace Scramble.Game.TalkEngine {
    using Scramble.Game.TalkEngine.Command;
    using Scramble.Game.TalkEngine.Data;

    public class ResourceFactory {
        public static AbstractCommand GetCommand(ScriptData data) {
            AbstractCommand instance = CreateCommandInstance(data);
            if (instance == null) {
                return null;
            }
            instance.SetData(data);

            return instance;
        }
        private static AbstractCommand CreateCommandInstance(ScriptData data) {
            switch (data.command) {
                case "Label":
                    return new LabelCommand();
            }
            return null;
        }
    }
}
