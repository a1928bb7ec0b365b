public abstract class AirEnemy : Enemy {

  protected override void setDir(bool right) {
		if( _right != right ) {
      base.setDir(right);
			// Sign of the speed follows facing; magnitude always resets to Speed.
			_speed.x = right ? Speed : -Speed;
		}
  }
}
