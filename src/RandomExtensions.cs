using System.Linq;

public static class RandomExtensions
{
	public static int[] NextArray(this System.Random random, int min, int max, int count)
	{
		// Special generator for guaranteed unique random numbers
		// Even distribution

		if (count > max - min)
		{
			throw new System.Exception("Range to short for count: " + count);
		}

		// max is exclusive: NextArray(r, 0, 5, 3) shuffles 0..4 by random sort keys and takes
		// three, and count equal to max - min returns a full permutation.
		var numbers = new int[max-min];

		for (var i = 0; i < numbers.Length; i++)
		{
			numbers[i] = min + i;
		}

		return numbers
			.OrderBy(x => random.Next())
			.Take(count).ToArray();
	}
}
