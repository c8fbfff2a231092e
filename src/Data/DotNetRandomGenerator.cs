/*
 * Implements the random number generator interface by delegating to System.Random; seeding
 * replaces the wrapped Random instance, so the sequence restarts from that seed.
 */
namespace BRASATEC.Data
{
    using System;

    public class DotNetRandomGenerator : IRandomNumberGenerator
    {

        private Random rand = new Random();

        public DotNetRandomGenerator() {}
        public DotNetRandomGenerator(int iSeed)
        {
            this.rand = new Random(iSeed);
        }

        public void Seed(int iSeed)
        {
            this.rand = new Random(iSeed);
        }

        public int NextInt32(int iMax = int.MaxValue)
        {
            // Results run from 0 to iMax - 1; an iMax of 0 returns 0.
            return this.rand.Next(iMax);
        }
        public double NextDouble(double dMax = 1.0)
        {
            return this.rand.NextDouble() * dMax;
        }
    }
}
