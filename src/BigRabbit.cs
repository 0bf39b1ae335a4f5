/*
 * An enemy whose sequence passes "attack" and a big-rabbit sound to Endless, then ends.
 */
using System.Collections;

public class BigRabbit : Enemy {


	public BigRabbit(){

	}

	protected override IEnumerator Sequence(){
		Endless("attack", Info.stock.audioBigRabbit);
		yield break;
	}

}
