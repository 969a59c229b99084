/*
 * One parameterless Initialize method for implementing types.
 */
namespace BELVONO.Input {
    public interface IInitializable {
        void Initialize();
    }
}
