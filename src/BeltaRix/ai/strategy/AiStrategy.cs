/*
 * One AI difficulty step of the debug panel: three behaviour weights, a decision interval and a
 * range of attack chances.
 */
namespace BeltaRix.ai.strategy
{
    public class AiStrategy
    {
        public readonly int attackWeight;
        public readonly int walkWeight;
        public readonly int stayWeight;
        public readonly int decisionInterval;
        public readonly float minAttackChance;
        public readonly float maxAttackChance;

        public AiStrategy(int attackWeight, int walkWeight, int stayWeight, int decisionInterval,
            float minAttackChance, float maxAttackChance)
        {
            this.attackWeight = attackWeight;
            this.walkWeight = walkWeight;
            this.stayWeight = stayWeight;
            this.decisionInterval = decisionInterval;
            this.minAttackChance = minAttackChance;
            this.maxAttackChance = maxAttackChance;
        }
    }
}
